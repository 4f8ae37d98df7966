/*
 * Tracks the player's three diamond counters and health, applies each Item passed to SendItem and
 * runs four timed bonuses. SendItem adds or removes amounts, doubling diamond and health gains
 * while the increase bonus is on, arms a timed bonus by storing its end time, and shows floating
 * text, a flying particle and a sound. Update, skipped during pause, counts bonus timers down,
 * recolours the bonus icons, floors the counters at zero, rewrites UI text only when a value
 * changed and calls Win once health reaches zero. Awake stores the instance in mainPlayerScores
 * and resets the values unless Variable.sceneLoadGame is set.
 */
using System.Collections;using System.Collections.Generic;using UnityEngine;using UnityEngine.UI;/// <summary>
/// Бюджетная игровая валюта
/// </summary>
public class PlayerScores:MonoBehaviour{public Text outDiamondRed;public Text outDiamondGreen;public Text outDiamondBlue;public Text outHealthText;public GameObject[]particles;public Slider outHealth;public int collectRed;public int collectGreen;public int collectBlue;public float healthPoint;public Font m_textFont;public bool showingParticle=true;public bool usingIncrease;public Image previewIncrease;public float timeIncrease;public bool usingSpeeding;public Image previewSpeeding;public float timeSpeeding;public bool usingMagnet;public Image previewMagnet;public float timeMagnet;public bool usingDisableSkull;public Image previewDisableSkull;public float timeDisableSkull;public static PlayerScores mainPlayerScores;private float lastTimeIncrease;private float lastTimeSpeeding;private float lastTimeMagnet;private float lastTimeDisableSkull;public bool m_usingOutInfo=true;public float m_speedOutInfo=0.5f,m_timeLive=1.0f;private List<GameObject>outTextInfo;public enum ItemType{ItemKillHealth,ItemKillDiamondRed,ItemKillDiamondGreen,ItemKillDiamondBlue,ItemKillDamageMass,/// <summary>
/// RED
/// </summary>
ItemDiamondRed,/// <summary>
/// Green
/// </summary>
ItemDiamondGreen,/// <summary>
/// BLUE
/// </summary>
ItemDiamondBlue,/// <summary>
/// Collectors
/// </summary>
ItemDiamondCollector,ItemBonusHealth,ItemBonusBomb,ItemBonusSpeeding,ItemBonusMagnet,ItemBonusIncrease,ItemBonusDisableSkull};public static bool isItemKillHealth(ItemType itm){return itm==ItemType.ItemKillHealth;}public static bool isItemKillDiamond(ItemType itm){return itm==ItemType.ItemKillDiamondBlue||itm==ItemType.ItemKillDiamondGreen||itm==ItemType.ItemKillDiamondRed;}public static bool isItemDiamond(ItemType itm){return itm==ItemType.ItemDiamondBlue||itm==ItemType.ItemDiamondGreen||itm==ItemType.ItemDiamondRed;}public static bool isItemBonus(ItemType itm){return itm==ItemType.ItemBonusBomb||itm==ItemType.ItemBonusHealth||itm==ItemType.ItemBonusIncrease||itm==ItemType.ItemBonusMagnet||itm==ItemType.ItemBonusSpeeding||itm==ItemType.ItemBonusDisableSkull;}void Awake(){outTextInfo=new List<GameObject>();mainPlayerScores=this;if(Variable.sceneLoadGame)return;collectRed=0;collectGreen=0;collectBlue=0;healthPoint=100;}int _temp01,_temp02,_temp03;float _temp04;bool победитель;void Update(){if(Pause.pause)return;UpdatePlayerBonus();if(collectBlue<0)collectBlue=0;if(collectGreen<0)collectGreen=0;if(collectRed<0)collectRed=0;if(_temp01!=collectRed){outDiamondRed.text=collectRed.ToString();_temp01=collectRed;}if(_temp02!=collectGreen){outDiamondGreen.text=collectGreen.ToString();_temp02=collectGreen;}if(_temp03!=collectBlue){outDiamondBlue.text=collectBlue.ToString();_temp03=collectBlue;}if(_temp04!=healthPoint){outHealth.fillRect.gameObject.GetComponent<Image>().fillAmount=healthPoint/100;outHealthText.text=System.Convert.ToInt32(healthPoint)+"%";_temp04=healthPoint;}if(m_usingOutInfo)DrawInfoText();if(healthPoint<=0)Win();}/// <summary>
    /// Двигает информационные сообщения вверх
    /// </summary>
    void DrawInfoText(){for(int i=0;i<outTextInfo.Count;i++){GameObject ob=outTextInfo[i];if(!ob){outTextInfo.RemoveAt(i--);continue;}RectTransform rect=ob.GetComponent<RectTransform>();rect.Translate(Vector3.up*m_speedOutInfo*Time.deltaTime);}}
    /// <summary>
    /// Обновление бонусов
    /// </summary>
    void UpdatePlayerBonus(){if(usingIncrease){timeIncrease=lastTimeIncrease-Time.time;if(timeIncrease<=0){usingIncrease=false;timeIncrease=0;BonusActive(ItemType.ItemBonusIncrease,false);}}if(usingMagnet){timeMagnet=lastTimeMagnet-Time.time;if(timeMagnet<=0){usingMagnet=false;timeMagnet=0;BonusActive(ItemType.ItemBonusMagnet,false);}}if(usingSpeeding){timeSpeeding=lastTimeSpeeding-Time.time;if(timeSpeeding<=0){usingSpeeding=false;timeSpeeding=0;BonusActive(ItemType.ItemBonusSpeeding,false);}}if(usingDisableSkull){timeDisableSkull=lastTimeDisableSkull-Time.time;if(timeDisableSkull<=0){usingDisableSkull=false;timeDisableSkull=0;BonusActive(ItemType.ItemBonusDisableSkull,false);}}UpdateBonus();}/// <summary>
    /// Изменяет информацию о бонусе
    /// </summary>
    /// <param name="bonusType"></param>
    /// <param name="timeAction"></param>
    public void ChangePropertyBonus(ItemType bonusType,float timeAction){if(bonusType==ItemType.ItemBonusIncrease){usingIncrease=true;timeIncrease=timeAction;}else if(bonusType==ItemType.ItemBonusMagnet){usingMagnet=true;timeMagnet=timeAction;}else if(bonusType==ItemType.ItemBonusSpeeding){usingSpeeding=true;timeSpeeding=timeAction;}else if(bonusType==ItemType.ItemBonusDisableSkull){usingDisableSkull=true;timeDisableSkull=timeAction;}}/// <summary>
    /// Вывод инфо-символа на сцену (например: Вывод полученного диаманта в виде текста)
    /// </summary>
    /// <param name="point"></param>
    /// <param name="text"></param>
    /// <param name="textColor"></param>
    void AddInfo(Vector3 point,string text,Color textColor){Transform hint=GameObject.Find("HintInfo").transform;if(!m_usingOutInfo||!hint)return;GameObject txt=new GameObject("Info_obj");Text txtCmp=txt.AddComponent<Text>();txtCmp.text=text;txtCmp.font=m_textFont;txtCmp.alignment=TextAnchor.MiddleCenter;txtCmp.color=textColor;txt.GetComponent<RectTransform>().position=Camera.main.WorldToScreenPoint(point);txt.transform.SetParent(hint);outTextInfo.Add(txt);Destroy(txt,m_timeLive);}/// <summary>
    /// Обработчик полученных предметов
    /// </summary>
    /// <param name="item"></param>
    public void SendItem(Item item){if(!item)return;int cnt=1;if(usingIncrease)cnt=2;bool flag=false;Color color=Color.cyan;string textInfo="NULL";Vector3 outPoint=Vector3.zero;int getCollect=item.ammount*cnt;int getBasicCollect=item.ammount;switch(item.m_itemType){case ItemType.ItemDiamondRed:collectRed+=getCollect;outPoint=outDiamondRed.rectTransform.position;break;case ItemType.ItemDiamondGreen:collectGreen+=getCollect;outPoint=outDiamondGreen.rectTransform.position;break;case ItemType.ItemDiamondBlue:collectBlue+=getCollect;outPoint=outDiamondBlue.rectTransform.position;break;case ItemType.ItemBonusHealth:healthPoint+=getCollect;outPoint=outHealth.transform.position;break;case ItemType.ItemKillDiamondRed:collectRed-=getBasicCollect;getCollect=-getBasicCollect;break;case ItemType.ItemKillDiamondGreen:collectGreen-=getBasicCollect;getCollect=-getBasicCollect;break;case ItemType.ItemKillDiamondBlue:collectBlue-=getBasicCollect;getCollect=-getBasicCollect;break;case ItemType.ItemKillHealth:healthPoint-=getBasicCollect;getCollect=-getBasicCollect;break;case ItemType.ItemBonusBomb:GameObject shockWave=Resources.Load<GameObject>("Prefabs/ShockWave");GameObject ins=Instantiate(shockWave,item.transform.position,Quaternion.identity);AutoSize asCmp=ins.GetComponent<AutoSize>();asCmp.m_maxSize=10f;asCmp.m_addedIncrement+=0.2f;Collider2D[]bomb=Physics2D.OverlapCircleAll(item.transform.position,20);for(int i=0;i<bomb.Length;i++){GameObject ob=bomb[i].gameObject;if(ob.CompareTag("Player"))continue;Item cmp=ob.GetComponent<Item>();if(cmp&&isItemDiamond(cmp.m_itemType)){SendItem(cmp);GameObject ins2=Instantiate(shockWave,bomb[i].transform.position,Quaternion.identity);
}if(cmp&&!isItemBonus(cmp.m_itemType))Destroy(bomb[i].gameObject);}textInfo=Variable.localLanguage.localGameBonusBomb;flag=true;break;case ItemType.ItemBonusMagnet:usingMagnet=true;textInfo=Variable.localLanguage.localGameBonusMagnet;flag=true;lastTimeMagnet=Time.time+getBasicCollect;break;case ItemType.ItemBonusSpeeding:usingSpeeding=true;textInfo=Variable.localLanguage.localGameBonusSpeeding;flag=true;lastTimeSpeeding=Time.time+getBasicCollect;break;case ItemType.ItemBonusIncrease:usingIncrease=true;textInfo="2x";flag=true;lastTimeIncrease=Time.time+getBasicCollect;break;case ItemType.ItemBonusDisableSkull:usingDisableSkull=true;textInfo=Variable.localLanguage.localGameBonusSkullPowerOff;flag=true;lastTimeDisableSkull=Time.time+getBasicCollect;break;case ItemType.ItemDiamondCollector:GameObject obInsCollector=new GameObject("InstantiateCollector");obInsCollector.transform.SetParent(ItemGenerator.mainItemGenerator.spawnerParent.transform,true);obInsCollector.transform.position=item.transform.position;Item ins_Collector=obInsCollector.AddComponent<Item>();ins_Collector.ammount=getBasicCollect;ins_Collector.m_itemType=ItemType.ItemDiamondRed;SendItem(ins_Collector);ins_Collector.m_itemType=ItemType.ItemDiamondGreen;SendItem(ins_Collector);ins_Collector.m_itemType=ItemType.ItemDiamondBlue;SendItem(ins_Collector);Destroy(obInsCollector);textInfo="UP";break;}if(flag){color=Color.yellow;textInfo+=string.Format(" {0}с.",getBasicCollect);ChangePropertyBonus(item.m_itemType,getBasicCollect);}else if(item.m_itemType!=ItemType.ItemDiamondCollector){textInfo="0";if(getCollect<0){textInfo=getCollect.ToString();color=Color.red;}else if(getCollect>0){textInfo="+"+getCollect;}}if(item){AudioClip au=null;ItemType itm=item.m_itemType;if(isItemDiamond(itm)){au=Resources.Load<AudioClip>("Audio/SoundClips/DiamondApplying");}else if(isItemBonus(itm)&&itm!=ItemType.ItemBonusBomb){au=Resources.Load<AudioClip>("Audio/SoundClips/BonusApplying");}else if(isItemKillDiamond(itm)||(isItemKillHealth(itm)&&getBasicCollect<=50)){au=Resources.Load<AudioClip>("Audio/SoundClips/EffectPing");}else if(itm==ItemType.ItemBonusBomb||(isItemKillHealth(itm)&&getBasicCollect>50)){au=Resources.Load<AudioClip>("Audio/SoundClips/Explode_0");}if(au)AudioSource.PlayClipAtPoint(au,Vector3.zero,Variable.settingsSoundVolume);}AddInfo(item.transform.position,textInfo,color);        //Ани-ция собранных предметов
// outPoint stays Vector3.zero for kill items, bombs, timed bonuses and the collector, so only
// diamonds and the health bonus start an animation here. The collector gets its animations from
// its three recursive calls, one per colour. outPoint comes from the UI element's transform and is
// treated as a screen point, then converted to a world target for MoveParticleInPoint.
if(showingParticle&&outPoint!=Vector3.zero)StartCoroutine(MoveParticleInPoint(item.transform.position,Camera.main.ScreenToWorldPoint(outPoint)));//healthPoint пределы
// Health is clamped to the 0 to 100 range at the end of every call, recursive calls included,
// because the health bonus can overshoot and Update fills the bar with healthPoint/100. Example:
// 95 health plus a health bonus of 10 while the increase bonus is on gives 115, which is stored as
// 100. Diamond counters are floored in Update, not here, and SetNewPlayerValue writes health
// without this clamp.
if(healthPoint<0)healthPoint=0;else if(healthPoint>100)healthPoint=100;}
    /// <summary>
    /// Устанавливает новые значения для игрока
    /// </summary>
    /// <param name="newCollectRed"></param>
    /// <param name="newCollectGreen"></param>
    /// <param name="newCollectBlue"></param>
    /// <param name="newHealthPoint"></param>
    /// <param name="newTimeIncrease"></param>
    /// <param name="newTimeMagnet"></param>
    /// <param name="newTimeSpeeding"></param>
    /// <param name="newTimeDisableSkull"></param>
    public void SetNewPlayerValue(int newCollectRed,int newCollectGreen,int newCollectBlue,float newHealthPoint,float newTimeIncrease,float newTimeMagnet,float newTimeSpeeding,float newTimeDisableSkull){collectRed=newCollectRed;collectGreen=newCollectGreen;collectBlue=newCollectBlue;healthPoint=newHealthPoint;timeIncrease=newTimeIncrease;timeDisableSkull=newTimeDisableSkull;timeMagnet=newTimeMagnet;timeSpeeding=newTimeSpeeding;lastTimeDisableSkull=Time.time+newTimeDisableSkull;lastTimeIncrease=Time.time+newTimeIncrease;lastTimeMagnet=Time.time+newTimeMagnet;lastTimeSpeeding=Time.time+newTimeSpeeding;}/// <summary>
    /// Активация/деактивация панели-значка бонуса
    /// </summary>
    /// <param name="bonusType"></param>
    /// <param name="active"></param>
    void BonusActive(ItemType bonusType,bool active){Color output=Color.black;if(active)output=Color.white;switch(bonusType){case ItemType.ItemBonusIncrease:previewIncrease.color=output;break;case ItemType.ItemBonusMagnet:previewMagnet.color=output;break;case ItemType.ItemBonusSpeeding:previewSpeeding.color=output;break;case ItemType.ItemBonusDisableSkull:previewDisableSkull.color=output;break;}}public void UpdateBonus(){BonusActive(ItemType.ItemBonusIncrease,usingIncrease);BonusActive(ItemType.ItemBonusMagnet,usingMagnet);BonusActive(ItemType.ItemBonusSpeeding,usingSpeeding);BonusActive(ItemType.ItemBonusDisableSkull,usingDisableSkull);}public void Win(){if(победитель)return;победитель=true;Player plCmp=FindObjectOfType<Player>();plCmp.gameObject.SetActive(false);
// Win does its work only once. Update calls it on every unpaused frame while health is at or below
// zero, and the победитель flag turns every later call into a no-op. It disables the Player
// object, stops item generation, switches on score mode and sets the score to the sum of the three
// counters (4 red, 7 green and 2 blue give 13). It then shows the results window and hides the
// object named GUI. MoveParticleInPoint waits one frame, then spawns a random prefab from
// particles under the spawner parent; Random.Range with ints excludes the upper bound, so any
// index from 0 to Length-1 can be picked, and the array needs at least one entry.
ItemGenerator.mainItemGenerator.StopGenerate();Variable.scoreMode=true;UIControlScoreMode.score=collectBlue+collectGreen+collectRed;PlayingScores.mainPlayingScores.thisWindow.Show();PlayingScores.mainPlayingScores.SetRendering();GameObject.Find("GUI").SetActive(false);}private IEnumerator MoveParticleInPoint(Vector3 start,Vector3 point){yield return 0;GameObject particle=Instantiate(particles[UnityEngine.Random.Range(0,particles.Length)],start,Quaternion.identity);particle.transform.SetParent(ItemGenerator.mainItemGenerator.spawnerParent.transform);
while(particle.transform.position!=point){yield return 0;particle.transform.position=Vector3.MoveTowards(particle.transform.position,point,Time.deltaTime*20);}Destroy(particle);}}
