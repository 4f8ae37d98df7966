/*
 * Builds the text of a score board: a list of dev scores, followed by user score rows that callers
 * append. The dev scores are loaded once, either from a saved XML file or generated from a bundled
 * XML asset with random default names. Static fields hold the text, the dev list and the content
 * height, so they outlive the component. Awake must run first to set mainScores and the name list.
 * ResetScores strips the user rows back to the dev section and rebuilds the view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml;
using System.IO;
using SyteTix.GARLALOR;

public class Scores : MonoBehaviour
{
    public Text outScoreList;
    public RectTransform content;
    public TextAsset devScoreData;
    /// <summary>
    /// rich-text board shown in outScoreList; the dev section ends at defaultScoresStartIndex and
    /// user rows follow it
    /// </summary>
    public static string MainScoreData;
    /// <summary>
    /// extra content size from rows past the 13th; after the first build it holds the full content
    /// size, and AddScoreInList keeps adding 15.7 per row
    /// </summary>
    public static Vector2 saveContentHeight;
    /// <summary>
    /// content height right after the dev section was built, used by ResetScores to drop the height
    /// of user rows
    /// </summary>
    public static float saveHeight;
    public static string[] defaultNames;
    static int defaultScoresStartIndex;

    /// <summary>
    /// file name only until the first UpdateScores, which prefixes the user profile folder once
    /// </summary>
    static string DevScoresFile = "Devscores.xml";

    /// <summary>
    /// null until the first UpdateScores; once set, later calls skip loading and only restore the
    /// view
    /// </summary>
    static List<Score> devScores;

    public static Scores mainScores;

    public void Awake()
    {
        mainScores = this;

        // names load once per run, since the field is static
        if (defaultNames == null)
        {
            string fileHumanNames = Variable.GameDefaultFolder + "/" + "HumanNames.fbi";

            if (!File.Exists(fileHumanNames))
            {
                InternalFunction.ShowMessage("ERROR! File not found: " + fileHumanNames, "NOT FOUND", 16);
                Application.Quit();
                return;
            }

            GARLALORFormat reader = new GARLALORFormat(fileHumanNames);
            defaultNames = reader["HUMANNAMES"];
        }
    }

    void Start()
    {
        UpdateScores();
    }

    bool ExistsValue(int[] buffer, int value)
    {
        foreach (int v in buffer)
        {
            if (v == value)
                return true;
        }

        return false;
    }

    public void UpdateScores()// update dev scores and read user score
    {
        XmlDocument doc;
        XmlNode xmlpoint;
        int index;// current index

        List<int> indexs;
        int indexsize;
        int numBuffer;// random

        // first call builds the dev list and text; later calls only reapply saveContentHeight,
        // which by then includes rows added through AddScoreInList
        if (devScores == null)// if devScore not exists
        {
            devScores = new List<Score>();
            DevScoresFile = Variable.userProfileFolder + "/" + DevScoresFile;
            // minimum child count a saved file must have to be accepted; the generate branch
            // replaces it with the asset's count
            indexsize = 10;

            // each pass either builds the list and breaks, or deletes a bad saved file and
            // continues, so the next pass takes the generate branch
            while (true)
            {
                devScores.Clear();

                // if devscores file not exists
                if (!File.Exists(DevScoresFile))// generate devscore file
                {
                    doc = new XmlDocument();

                    MemoryStream ms = new MemoryStream(devScoreData.bytes);

                    doc.Load(ms);

                    ms.Dispose();

                    xmlpoint = doc["DevScores"];

                    if (xmlpoint == null)
                    {
                        Debug.LogError("ERROR! Uncorrect value!");
                        InternalFunction.ShowMessage("Error! Uncorrect value!", "Attention", 16);
                        return;
                    }

                    // one dev score per child of DevScores; each child's text must parse as an int
                    indexsize = xmlpoint.ChildNodes.Count;

                    indexs = new List<int>();

                    numBuffer = 0;

                    for (index = 0; index < indexsize; index++)
                    {
                        // draws repeat until an unused name index turns up, so the asset must not
                        // have more children than there are default names or this loop never ends
                        numBuffer = UnityEngine.Random.Range(0, defaultNames.Length);// to get random name, get random value for name index

                        // a name already taken undoes the step with index--, so each child gets
                        // exactly one distinct name
                        if (indexs.IndexOf(numBuffer) == -1)// if have not get this index
                        {
                            indexs.Add(numBuffer);

                            // add new dev score
                            devScores.Add(new Score(defaultNames[numBuffer], Convert.ToInt32(xmlpoint.ChildNodes[index].InnerText)));
                        } else
                            index--;
                    }

                    indexs.Clear();

                    doc.RemoveAll();
                    break;
                } else// read from dev score file
                {
                    XmlDocument docs = new XmlDocument();
                    // no external resources are fetched while parsing the saved file
                    docs.XmlResolver = null;

                    try
                    {
                        // a parse failure is swallowed; the empty document then has no root and
                        // falls into the delete-and-retry check below
                        docs.Load(DevScoresFile);
                    } catch { }

                    XmlElement scoreList = docs["DevelopmentScores"];
                    if (scoreList == null || scoreList.ChildNodes.Count < indexsize)
                    {
                        File.Delete(DevScoresFile);
                        continue;
                    }

                    bool failed = false;

                    foreach (XmlElement xml in scoreList.ChildNodes)
                    {
                        try
                        {
                            // the element name is the player name, so names must be valid XML
                            // names; a non-int text sends control to the catch
                            devScores.Add(new Score(xml.Name, Convert.ToInt32(xml.InnerText)));
                        } catch
                        {
                            File.Delete(DevScoresFile);
                            failed = true;
                            break;
                        }
                    }

                    if (failed)
                        continue;

                    break;
                }
            }

            MainScoreData = "--Dev Scores--\n";

            for (int i = 0; i < devScores.Count; i++)// add scores in game
            {
                Score score = devScores[i];
                // only rows from the 14th on (i > 12) add height; the first 13 fit the default
                // content size
                AddScoreInList(score.userName, score.scores.ToString(), i > 12);
            }

            MainScoreData += "--User Scores--\n";

            // with 15 dev scores, rows 14 and 15 add 15.7 each, so if saveContentHeight started at
            // zero the height grows by 16.7 + 31.4 = 48.1
            content.sizeDelta += Vector2.up * (16.7f) + saveContentHeight;// content thing, with the lines past the 13th

            // everything before this offset is the dev section that ResetScores keeps
            defaultScoresStartIndex = MainScoreData.Length;

            saveContentHeight = content.sizeDelta;
            saveHeight = content.sizeDelta.y;
        } else
            content.sizeDelta = saveContentHeight;

        outScoreList.text = MainScoreData;// set text
    }

    /// <summary>
    /// relies on mainScores from Awake; with devScores already loaded, UpdateScores just shows the
    /// trimmed text and restored height
    /// </summary>
    public static void ResetScores()
    {
        if (MainScoreData.Length > defaultScoresStartIndex)
            MainScoreData = MainScoreData.Remove(defaultScoresStartIndex, MainScoreData.Length - defaultScoresStartIndex);

        // only y is restored, so the x part of saveContentHeight keeps whatever was added to it
        saveContentHeight.y = saveHeight;

        mainScores.UpdateScores();// update dev scores and read user score
    }

    public static void AddScoreInList(string userName, string score, bool addSize = true)
    {
        // appends one rich-text row: name in cyan, score in light blue, at size 12
        MainScoreData += string.Format("<size=12><color=#00ffffff>{0}: </color><color=#add8e6ff>{1}</color></size>\n", userName, score);

        if (addSize)
            saveContentHeight += new Vector2(0, 15.7f);
    }

    public struct Score
    {
        public string userName;
        public int scores;

        public Score(string userName, int scores)
        {
            this.userName = userName;
            this.scores = scores;
        }
    }

    /// <summary>
    /// writes the dev list back as DevelopmentScores, each score an element named after the player;
    /// returns if the list was never loaded and deletes the file when the list is empty, so the
    /// next load regenerates it
    /// </summary>
    public static void SaveDevScores()
    {
        if (devScores == null)
            return;

        if (devScores.Count == 0)
        {
            File.Delete(DevScoresFile);
            return;
        }

        XmlDocument doc = new XmlDocument();

        XmlElement scoreList = doc.CreateElement("DevelopmentScores");

        foreach (Score s in devScores)
        {
            XmlNode node = doc.CreateElement(s.userName);
            node.InnerText = s.scores.ToString();
            scoreList.AppendChild(node);
        }

        doc.AppendChild(scoreList);

        doc.Save(DevScoresFile);
    }
}
