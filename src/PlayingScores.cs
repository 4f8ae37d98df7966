using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Короткий принцип работы с данным скриптом:
/// На сцене есть обьект у которого есть компонент PlayerScores который считает сколько игрок
/// Собрал драгоценных камней.
/// При вызове SetRendering данный компонент PlayingScores берёт итоговое количество камней и начинает 
/// обновлять счёт и спавнить партиклы на экране по очереди для красных, зелёных и синих камней
/// При нажатии кнопки пропустить счёт сразу выставляется в итоговый результат без анимации
/// </summary>
using SyteTix;
[RequireComponent(typeof(AudioSource))]
public class PlayingScores : MonoBehaviour
{
    [Range(0.1f, 2f)]
    public float timeUpdateScores = 0.5f;              // время раз в которое обновляется изменение очков
    [Range(0.1f, 2f)]
    public float speed = 1f;                           // время между обновлениями текста очков
    [Range(1, 10)]
    public int levelAdd = 5;                           // базовый шаг начисления очков
    [HideInInspector]
    public bool rendering;                             // нужно ли обновлять информацию об очках 
    [Header("Обьекты на сцене")]
    [SerializeField]
    private int diamondBuildRed;                       // количество красных камней нужно отображать на сцене
    [SerializeField]
    private int diamondBuildGreen;                     // количество зелёных камней нужно отображать на сцене
    [SerializeField]
    private int diamondBuildBlue;                      // количество синих камней нужно отображать на сцене
    [SerializeField]
    private int saveDiamondRed;                        // итоговое количество красных камней
    [SerializeField]
    private int saveDiamondGreen;                      // итоговое количество зелёных камней
    [SerializeField]
    private int saveDiamondBlue;                       // итоговое количество синих камней
    [HideInInspector]
    public GameObject[] particles;
    public float particleSpeed = 10f;
    public Image hover;                                // указатель, перемещается к строке, по которой идёт подсчёт
    public Text indexDiamondRedText;                   // отображает кол-во красных камней
    public Text indexDiamondGreenText;                 // отображает кол-во зелёных камней
    public Text indexDiamondBlueText;                  // отображает кол-во синих камней
    public UIControl thisWindow;
    public Text indexDiamondBuildScores;               // отображает кол-во отображаемых призовых очков
    public Button skipButton;                          // кнопка пропустить
    public Button exitButton;                          // кнопка выйти
    public Text gameOver;                              // отображает текст окончания игры
    public AudioClip updateScoreClip;                  // аудиоклип начисления очков
    private int startLevel;                            // Что бы работала динамика нужно сохранять показатель, вдруг некоторые показатели обнулятся
    public static PlayingScores mainPlayingScores;     // основной скрипт очков
    private static bool scoreCotrolled = false;        // выполняется ли в данный момент начисление очков
    // закрытые
    private float lasttime;
    private float lastTimeText;
    private int transition;
    private bool setText;
    private Vector3 currentSpawnPoint;
    AudioSource source;
    private void Awake()
    {
        // Static instance read by ViewObject for particleSpeed. If several instances exist, the
        // last Awake wins.
        mainPlayingScores = this;
        startLevel = levelAdd;       // обязательно присваиваем то что бы при изменении результата можно было вернуться к начальным значениям
        Variable.scoreMode = false;
    }
    private void Start()
    {
        transition = 0;
        skipButton.onClick.AddListener(() =>
        {
            // сразу показываем итоговый счёт и отключаем кнопку
            diamondBuildRed = saveDiamondRed;
            diamondBuildGreen = saveDiamondGreen;
            diamondBuildBlue = saveDiamondBlue;
            skipButton.interactable = false;
        });
        exitButton.onClick.AddListener(() =>
        {
            thisWindow.ShowSceneWithProgress("MainMenu");
        });
    }
    private void Update()
    {
        // если пауза
        if (Pause.pause)
        {
            return;
        }
        // если рисовать не нужно
        if (!rendering)
        {
            return;
        }
        // установка текста
        if (!setText)
        {
            print(Variable.gameMode);
            string formula = Variable.localLanguage.localGameOver;
            if (Variable.gameMode != UIControlGameMode.GameMode.gmInfinity)
            {
                if (PlayGameMode.mainPlayGameMode.remainedSecond <= 0)
                {
                    formula = Variable.localLanguage.localGameTimeOver;
                }
            }
            gameOver.text = formula + "!";
            setText = true;
        }
        // подсчёт очков
        if (transition < 3)
        {
            // lasttime starts at 0, so the first step fires once Time.time passes
            // timeUpdateScores. Time.time keeps running during pause, so a step fires at once
            // after unpausing.
            if (Time.time > lasttime + timeUpdateScores)
            {
                if (transition == 0)
                {
                    // The marker is moved to the red row on every red step. Green and blue rows
                    // get the marker only once, when the previous colour finishes.
                    SetMoveHover(indexDiamondRedText.rectTransform.position.y);
                    diamondBuildRed += levelAdd;
                    currentSpawnPoint = Camera.main.ScreenToWorldPoint(indexDiamondRedText.rectTransform.position);
                    // Clamp before the equality check so an overshooting step still ends the
                    // colour. A total of zero finishes on the first step: 0 + 5 is clamped back to
                    // 0.
                    if (diamondBuildRed > saveDiamondRed)
                    {
                        diamondBuildRed = saveDiamondRed;
                    }
                    if (diamondBuildRed == saveDiamondRed)
                    {
                        SetMoveHover(indexDiamondGreenText.rectTransform.position.y);
                        transition = 1; // в следующий раз будем начислять Зелёные очки
                        // startLevel keeps the inspector value from Awake, so each colour starts
                        // its growth again from the base step.
                        levelAdd = startLevel; // возвращаем на базовый уровень прирость прирост увеличивается с каждым подсчином
                    }
                }
                else if (transition == 1)
                {
                    diamondBuildGreen += levelAdd;
                    currentSpawnPoint = Camera.main.ScreenToWorldPoint(indexDiamondGreenText.rectTransform.position);
                    if (diamondBuildGreen > saveDiamondGreen)
                    {
                        diamondBuildGreen = saveDiamondGreen;
                    }
                    if (diamondBuildGreen == saveDiamondGreen)
                    {
                        SetMoveHover(indexDiamondBlueText.rectTransform.position.y);
                        transition = 2;
                        levelAdd = startLevel; // возвращаем на базовый уровень прирость прирост увеличивается с каждым подсчином
                    }
                }
                else if (transition == 2)
                {
                    diamondBuildBlue += levelAdd;
                    currentSpawnPoint = Camera.main.ScreenToWorldPoint(indexDiamondBlueText.rectTransform.position);
                    if (diamondBuildBlue > saveDiamondBlue)
                    {
                        diamondBuildBlue = saveDiamondBlue;
                    }
                    if (diamondBuildBlue == saveDiamondBlue)
                    {
                        SetMoveHover(indexDiamondBuildScores.rectTransform.position.y);
                        transition = 3;
                        // Counting is over, so skip has nothing left to shorten.
                        skipButton.interactable = false; 
                        levelAdd = startLevel; // возвращаем на базовый уровень прирость прирост увеличивается с каждым подсчином
                    }
                }
                // 14 particles per step, the finishing step included. No more spawn once
                // transition is 3.
                for (int i = 0; i < 14; i++)
                {
                    SpawnParticle(currentSpawnPoint);
                }
                // увеличиваем шаг начисления
                levelAdd += levelAdd / 2;
                lasttime = Time.time;
                PlaySound();
            }
        }
        // Labels refresh on their own timer and keep running after transition reaches 3. That is
        // what shows the final totals after the last step or a skip.
        if (Time.time > lastTimeText + speed)
        {
            indexDiamondRedText.text = diamondBuildRed.ToString();
            indexDiamondGreenText.text = diamondBuildGreen.ToString();
            indexDiamondBlueText.text = diamondBuildBlue.ToString();
            indexDiamondBuildScores.text = (diamondBuildBlue + diamondBuildGreen + diamondBuildRed).ToString();
            lastTimeText = Time.time;
        }
    }
    private void SpawnParticle(Vector3 spawnPoint)
    {
        // чуть меняем местоположение
        spawnPoint.x = UnityEngine.Random.Range(spawnPoint.x - 0.1f, spawnPoint.x + 0.1f);
        spawnPoint.y = UnityEngine.Random.Range(spawnPoint.y, spawnPoint.y + 0.4f);
        // particles must be non-empty. The spawn point is spread by ±0.1 in x and up to 0.4 above
        // in y.
        GameObject particle = Instantiate(particles[UnityEngine.Random.Range(0, particles.Length)], spawnPoint, new Quaternion(0, 0, UnityEngine.Random.Range(-3.1415927f, 3.1415927f), 1)) as GameObject;
        particle.AddComponent<ViewObject>();
    }
    /// <summary>
    /// Totals are read from PlayerScores.mainPlayerScores, which must exist when this is called.
    /// </summary>
    public void SetRendering()
    {
        rendering = true;
        saveDiamondRed = PlayerScores.mainPlayerScores.collectRed;
        saveDiamondGreen = PlayerScores.mainPlayerScores.collectGreen;
        saveDiamondBlue = PlayerScores.mainPlayerScores.collectBlue;
    }
    /// <summary>
    /// Выравнивает поворот партикла, двигает его вниз
    /// и удаляет, когда он уходит за пределы камеры
    /// </summary>
    public class ViewObject : MonoBehaviour
    {
        private void Update()
        {
            // Eases rotation back to upright, about twice per second of frame time.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, Time.deltaTime * 2);
            transform.Translate(Vector3.down * mainPlayingScores.particleSpeed * Time.deltaTime);
            if (InternalFunction.LeaveOfCamera(transform.position, 100f))
            {
                Destroy(gameObject);
            }
        }
    }
    private void SetMoveHover(float yPos)
    {
        hover.rectTransform.position = InternalFunction.SetVector(hover.rectTransform.position.x, yPos, 0f);
    }
    private void PlaySound()
    {
        if (source == null)
        {
            source = GetComponent<AudioSource>();
        }
        if (source.clip != updateScoreClip)
        {
            source.clip = updateScoreClip;
        }
        source.volume = Variable.settingsSoundVolume;
        // Play restarts the clip, so fast steps cut the previous sound short.
        source.Play();
    }
}
public static class SceneTools
{
    public static void ShowSceneProgress(string sceneName)
    {
        // The target name must be stored before the Load scene starts.
        Variable.localSceneName = sceneName;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Load");
    }
}
