/*
 * Loads menu and game music once into shared clip arrays, then plays the matching list in order on
 * each player instance. LoadSoundOnInitialize reads Playlist.pls from the game music folder, loads
 * each listed file synchronously and names the clips MENU_i or GAME_i. Start uses the shared list
 * for this player's type when it has been loaded, otherwise the songs set on the component, and
 * LateUpdate keeps the volume in step with the settings and starts the next clip whenever the
 * source falls silent.
 */
using SyteTix.GARLALOR;
using System.IO;
using UnityEngine;

public class MusicPlayer : MonoBehaviour
{
    /// <summary>
    /// Указывает тип музыки для проигрывателя
    /// </summary>
    public enum MusicType { MainMenu, Game }

    /// <summary>
    /// Файл, где храняться музыки для меню и для игры!
    /// </summary>
    public const string playlistFile = "Playlist.pls";

    /// <summary>
    /// Тип проигрывающей музыки
    /// </summary>
    public MusicType playType;

    /// <summary>
    /// Источник воспроизведения
    /// </summary>
    public AudioSource soundOut;

    /// <summary>
    /// Список песен для воспроизведения
    /// </summary>
    public AudioClip[] songs;

    public static AudioClip[] music_menus;
    public static AudioClip[] music_games;
    public static MusicPlayer mainMusicPlayer;

    private int playIndex;

    void Awake()
    {
        mainMusicPlayer = this;

        if (soundOut == null)
            soundOut = this.GetComponent<AudioSource>();
    }

    void Start()
    {
        if (playType == MusicType.MainMenu)
        {
            if (music_menus != null)
                songs = music_menus;
        }
        else if (playType == MusicType.Game)
        {
            if (music_games != null)
                songs = music_games;
        }

        // With looping off the source goes silent at the end of each clip, which is what lets
        // LateUpdate move on to the next one.
        soundOut.loop = false;
        soundOut.playOnAwake = false;

    }

    void LateUpdate()
    {
        if (soundOut.volume != Variable.settingsMusicVolume)
            soundOut.volume = Variable.settingsMusicVolume;


        if (!soundOut.isPlaying && Application.isPlaying)
        {
            if (playIndex >= songs.Length)
                playIndex = 0;

            soundOut.clip = songs[playIndex];
            soundOut.Play();

            // playIndex points at the next clip; with three songs it plays 0, 1, 2 and then wraps
            // back to 0.
            playIndex++;
        }
    }

    /// <summary>
    /// При инициализации необходимо загрузить из конфигурационого файла
    /// файлы, для воспроизведения музыки
    /// </summary>
    public static void LoadSoundOnInitialize()
    {
        string playList = Variable.GameMusicFolder + "/" + playlistFile;

        if (!File.Exists(playList))
        {
            InternalFunction.ShowMessage("EXCEPION: File composition not found!\nFile:" + playList, "ERROR", 16);
            // Application.Quit has no effect in the editor, so the return is still needed to skip
            // the loading below.
            Application.Quit();
            return;
        }

        GARLALORFormat loaderSong = new GARLALORFormat(playList);

        //Включим песни для меню
        string[] values = loaderSong["MAINMENUMUSIC"];
        music_menus = new AudioClip[values.Length];

        string get_path = "file:///" + Variable.GameMusicFolder + "/";
        for (int i = 0; i < values.Length; i++)
        {
            WWW temp_www = new WWW(get_path + values[i]);
            // The loop blocks the calling thread until the download finishes, so the method
            // returns only after every clip is loaded.
            while (!temp_www.isDone) { }
            UpLoadData(temp_www);
            (music_menus[i] = temp_www.GetAudioClip(false, true)).name = "MENU_" + i;
            temp_www.Dispose();
        }

        //Включим песни для игры
        values = loaderSong["GAMEMUSIC"];
        music_games = new AudioClip[values.Length];

        for (int i = 0; i < values.Length; i++)
        {
            WWW temp_www = new WWW(get_path + values[i]);
            while (!temp_www.isDone) { }
            UpLoadData(temp_www);
            (music_games[i] = temp_www.GetAudioClip()).name = "GAME_" + i;
            temp_www.Dispose();
        }
    }

    private static void UpLoadData(WWW www)
    {
        // Integer division, so a file under 1024 bytes prints as 0kb.
        print("Load complete: " + www.size / 1024 + "kb");
    }
}
