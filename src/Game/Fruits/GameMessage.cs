/*
 * Runs the board of a connect-the-fruit level. It fills the board with up to fuitGameNum pieces
 * and turns a mouse drag into a chain of touching pieces of one type. On release it spends a step,
 * destroys the chain, reports cleared counts through published events and drops in replacements.
 * Init must run first, because it finds the scene parents and calls UpdateLevel, which rebuilds
 * fruitsItemsList and fruitDic, the registries that every search and refill reads. Update handles
 * input each frame, and Peach timers drive spawning, staggered clears, bomb blasts, automatic-mode
 * line animation and the idle hand hint.
 */
using DG.Tweening;
using Fruit;
using Fruit.Data;
using Fruit.Server;
using Game.Cfg;
using FennoLix;
using FennoLix.Page;
using FennoLix.Timers;
using Singleton;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fruits
{
    public class GameMessage : MonoSingleton<GameMessage>
    {
        /// <summary>
        /// Resource paths loaded through Peach.LoadAsync; the loaded prefabs are kept in _fruitGame
        /// and _lineItem and instantiated from there afterwards.
        /// </summary>
        private const string _fruitsItemPath = "Main/Prefab/FruitsItem";
        private const string _lineItemPath = "Main/Prefab/LineItem";

        /// <summary>
        /// Pool of type ids that Create picks from uniformly at random. UpdateLevel replaces it
        /// with the level's Type array, so an id listed twice there is twice as likely to spawn.
        /// </summary>
        private int[] fuitTypeLenth = new int[] { 0, 1, 2, 3, 4, 5 };

        private List<FruitsItem> fruitsItemsList = new List<FruitsItem>();

        /// <summary>
        /// Target number of pieces on the board. EnterCreate fills up to this count, and Create
        /// drops a spawn once fruitsItemsList holds more than this.
        /// </summary>
        private int fuitGameNum = 50;

        /// <summary>
        /// Spawn points for the opening fill, local to ItemPanrt at y = 10, well above CreatePos3's
        /// y = 0. EnterCreate alternates between this set and its mirror CreatePos2, four pieces
        /// per batch.
        /// </summary>
        private Vector3[] CreatePos1 = new Vector3[]
        {
              new Vector3(-1 , 10 , 0),
              new Vector3(-0.2f, 10 , 0),
               new Vector3(1 , 10 , 0),
                 new Vector3(-1.6f , 10 , 0),



        };
        private Vector3[] CreatePos2 = new Vector3[]
        {
              new Vector3(1 , 10 , 0),
              new Vector3(0.2f, 10 , 0),
               new Vector3(-1 , 10 , 0),
                 new Vector3(1.6f , 10 , 0),
        };
        /// <summary>
        /// Spawn points at y = 0, used for refills after clears and for the red piece; the four
        /// entries match EnterCreate's batch size of four.
        /// </summary>
        private Vector3[] CreatePos3 = new Vector3[]
        {
              new Vector3(0.5f , 0, 0),
              new Vector3(0.0f , 0 , 0),
               new Vector3(-0.5f , 0 , 0),
                 new Vector3(1f , 0 , 0),
        };

        /// <summary>
        /// Fixed blast centres that BombRange uses instead of the bomb's own position when the last
        /// cleared group held two to four bombs; they are indexed by _deathBomNum.
        /// </summary>
        private Vector3[] BombPos = new Vector3[]
        {
              new Vector3(-2 , -2, 10),
              new Vector3(2 , -2 , 10),
               new Vector3(0 , -3.5f , 10),
                 new Vector3(0 , -2 , 10),
        };

        /// <summary>
        /// Pieces of the chain being dragged, in the order they were added. Index 0 is where the
        /// chain started, and it is used for effects and bomb placement.
        /// </summary>
        private List<FruitsItem> RayFruitsItemList = new List<FruitsItem>();
        /// <summary>
        /// Running group index in TipHand, used as the key of each connected group it finds.
        /// </summary>
        private int _addItemNum;
        /// <summary>
        /// Hand-hint waypoints, one per piece of the largest group found by TipHand, each shifted
        /// by (0.5, -0.5, 0).
        /// </summary>
        private List<Vector3> TipHandItemPos = new List<Vector3>();
        /// <summary>
        /// Rebuilt by each TipHand call with one empty list per group index.
        /// </summary>
        private Dictionary<int, List<FruitsItem[]>> fruytsLenthDic = new Dictionary<int, List<FruitsItem[]>>();
        /// <summary>
        /// Board pieces grouped by type, kept in step with fruitsItemsList by CreatInstans and
        /// Remove; flood fills take their candidates from it by type.
        /// </summary>
        private Dictionary<FruitType, List<FruitsItem>> fruitDic = new Dictionary<FruitType, List<FruitsItem>>();
        /// <summary>
        /// Line objects drawn for the manual chain, all destroyed by MouseUpEvent on release.
        /// lineAutomatic collects the lines LineCreat draws when Automatic is set.
        /// </summary>
        private List<GameObject> lineGameList = new List<GameObject>();
        private List<GameObject> lineAutomatic = new List<GameObject>();
        /// <summary>
        /// Number of bombs in the most recently cleared group, and the round-robin index into
        /// BombPos that BombRange advances while that count is between 2 and 4.
        /// </summary>
        private int _getBomNum;
        private int _deathBomNum;

        /// <summary>
        /// Reference piece of the current chain, whose type new pieces must match. It is cleared on
        /// mouse up, and in automatic mode a non-null value blocks further taps until then.
        /// </summary>
        private FruitsItem firstFruitsItem;
        /// <summary>
        /// Type id of the chain's reference piece, passed to Task when the chain clears.
        /// </summary>
        private int _taskType;
        private Level levelConfig;
        private LevelEntry levelEntryDate;
        /// <summary>
        /// Position of the first piece of the last cleared group; SetMain starts its particle
        /// flight here.
        /// </summary>
        private Vector3 _firstPos;
        /// <summary>
        /// While IsHandTip is set, HandTipUpdate counts idle callbacks in IsHandNum, and the hand
        /// hint starts after ten in a row.
        /// </summary>
        private bool IsHandTip;
        private int IsHandNum;

        /// <summary>
        /// 开始游戏
        /// </summary>
        public bool IsClick { get; set; }

        /// <summary>
        /// 自动消除
        /// </summary>
        public bool IsAutimatically { get; set; }


        /// <summary>
        /// Scene parents found by path in Init. Pieces are instantiated under _itemPanrt and lines
        /// under _lineitemPanrt; _tipGame is the hand hint object.
        /// </summary>
        private GameObject _itemPanrt;
        public GameObject ItemPanrt { get { return _itemPanrt; } }

        private GameObject _lineitemPanrt;
        public GameObject lineItemPanrt { get { return _lineitemPanrt; } }

        private GameObject _tipGame;
        public GameObject TipGame { get { return _tipGame; } }

        /// <summary>
        /// Fruit prefab, null until the first Create finishes loading it.
        /// </summary>
        private GameObject _fruitGame;
        private GameObject fruitGame { get { return _fruitGame; } }

        private Camera _camera;
        /// <summary>
        /// Fetched lazily from PageManager and cached; used for screen-to-world raycasts and by
        /// MainCameraAdjust.
        /// </summary>
        public Camera uiCamera
        {
            get
            {
                if (_camera == null)
                {
                    _camera = PageManager.Instance.UICamera;
                }
                return _camera;
            }

        }


        /// <summary>
        /// Line prefab, null until LineCreat or LineAutCreat finishes loading it.
        /// </summary>
        private GameObject _lineItem;
        private GameObject lineItem { get { return _lineItem; } }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(int level)
        {

            // Sets a base size of 7 before MainCameraAdjust, which either keeps that value or
            // raises it for narrower screens.
            PageManager.Instance.UICamera.orthographicSize = 7;

            // The level config must be loaded and the scene parents found before UpdateLevel runs,
            // because it reads both.
            levelConfig = Peach.GetCfg<Level>();
            MainCameraAdjust();
            CSharpSingleton<EffMessage>.Instance.Init();
            _itemPanrt = GameObject.Find("Game/ItemPanrt");
            _lineitemPanrt = GameObject.Find("Game/LinePanrt");
            _tipGame = GameObject.Find("Game/TipText");
            _tipGame.SetActive(false);

            // Fills the board for the given level before the idle timer below starts checking
            // whether to show the hand hint.
            UpdateLevel(level);

            // The timer named "GameTime" calls HandTipUpdate on each callback; the hint logic
            // counts these callbacks rather than measuring time itself.
            Peach.Interval(1, 0.1f,
                (num) =>
                {
                    HandTipUpdate();
                }, -1, "GameTime");
        }

        /// <summary>
        /// 更新当前关卡数据
        /// </summary>
        /// <param name="level">当前关卡</param>
        public void UpdateLevel(int level)
        {
            // Levels are numbered from 1, so level 1 reads config entry 0.
            levelEntryDate = levelConfig.GetEntryByIndex(level - 1);
            fuitTypeLenth = levelEntryDate.Type;
            // The level's Probability is scaled to a percent for IsRandomBattery. For example,
            // 0.25 becomes 25, a 25 in 100 chance of a red piece on each refill.
            CSharpSingleton<DateMessage>.Instance.RedProbability = (int)(levelEntryDate.Probability * 100);

            // Destroy takes effect at the end of the frame, so childCount and the child indices
            // stay stable while this loop runs.
            for (int i = 0; i < _itemPanrt.transform.childCount; i++)
            {
                GameObject.Destroy(_itemPanrt.transform.GetChild(i).gameObject);
            }
            for (int i = 0; i < _lineitemPanrt.transform.childCount; i++)
            {
                GameObject.Destroy(_lineitemPanrt.transform.GetChild(i).gameObject);
            }


            // Fresh registries make the opening fill count from zero. EnterCreate(50, true)
            // computes 50 - 0 = 50 pieces and 50 / 4 + 1 = 13 batches; if each callback runs one
            // batch, that is twelve batches of four plus one of two.
            fruitsItemsList = new List<FruitsItem>();
            fruitDic = new Dictionary<FruitType, List<FruitsItem>>();
            EnterCreate(fuitGameNum, true);
            // Input and the idle hint are enabled only after the board has been refilled.
            IsClick = true;
            IsHandTip = true;


        }

        /// <summary>
        /// 更新
        /// </summary>
        private void Update()
        {
            // Each frame, a press starts a chain, holding extends it and release resolves it; with
            // no steps left, none of these run.
            if (!IsClick) return;

            if (Input.GetMouseButtonDown(0))
            {

                // With no steps left, a press on a piece opens the supply-step popup instead of
                // starting a chain, and presses elsewhere do nothing.
                if (StepData.Step.Value <= 0)
                {
                    if (isRayEnd)
                    {
                        var typeOpenData = new PopupOpenType()
                        {
                            popup = PopupType.SupplyStep,
                        };
                        Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", typeOpenData);
                    }
                    return;
                }






                // Any press stops the idle counter; MouseUpEvent turns it back on at release.
                IsHandTip = false;

                MouseDownEvent();
            }
            if (Input.GetMouseButton(0))
            {
                // The step check is repeated on hold and on release so that a drag cannot go on
                // after the last step is spent.
                if (StepData.Step.Value <= 0) return;
                MouseEvent();
            }
            if (Input.GetMouseButtonUp(0))
            {
                if (StepData.Step.Value <= 0) return;
                IsHandTip = true;
                MouseUpEvent();
            }
        }

        /// <summary>
        /// 鼠标按下
        /// </summary>
        private void MouseDownEvent()
        {
            // Hides any running hand hint and starts an empty chain. The press is then handled
            // like a hold, so the piece under the cursor joins at once.
            EndTipHand();
            RayFruitsItemList = new List<FruitsItem>();
            MouseEvent();
        }
        /// <summary>
        /// 鼠标按住
        /// </summary>
        private void MouseEvent()
        {
            // Raycasts a zero-length 2D ray at the cursor's world point, so hit is whichever
            // collider is under the cursor, if any.
            Vector3 v3 = uiCamera.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit = Physics2D.Raycast(new Vector2(v3.x, v3.y), Vector2.zero);

            // In automatic mode, a tap on a resting piece clears its whole connected group at
            // once. For an ordinary piece, firstFruitsItem stays set until release, so holding
            // after the tap does nothing more.
            if (IsAutimatically)
            {
                if (firstFruitsItem == null && hit.collider != null && hit.transform.tag.Contains("Fruites"))
                {
                    //已经消除过了
                    if (hit.transform.GetComponent<FruitsItem>().getIsClean)
                    {
                        return;
                    }
                    //是否消除动画中
                    if (IsContains())
                    {
                        return;
                    }

                    //是否移动
                    if (IsMove())
                    {
                        return;
                    }

                    // Waits until the board holds at least 49 tracked pieces, so taps are ignored
                    // while the board is depleted after a clear.
                    if (fruitsItemsList.Count <= 48)
                    {
                        return;
                    }

                    // Only a piece at rest, with getMagnitude of at most 0.2, can be tapped.
                    if (hit.transform.GetComponent<FruitsItem>().getMagnitude <= 0.2f)
                    {
                        // Ordinary types, below DateMessage.FirstMAX, clear their connected group.
                        // A special piece (type id at or above FirstMAX) is cleared alone on the
                        // path below and still costs a step.
                        if ((int)hit.transform.GetComponent<FruitsItem>().mFruitType < DateMessage.FirstMAX)
                        {
                            firstFruitsItem = hit.transform.GetComponent<FruitsItem>();
                            _taskType = (int)firstFruitsItem.mFruitType;
                            StartAutomaticallyClean(firstFruitsItem);
                            return;
                        }
                        firstFruitsItem = hit.transform.GetComponent<FruitsItem>();
                        StepData.Step.Value -= 1;
                        RedPacketProgress();
                        Peach.PlaySound(Consts.sound_remove);
                        FlyRedMove(firstFruitsItem.pos);
                        firstFruitsItem.Death();
                        // Resets the reference so the next tap is accepted, then spawns one piece
                        // to replace the one removed.
                        firstFruitsItem = null;
                        EnterCreate(1, false);
                    }
                }
            }
            else
            {

                // In manual mode, each frame the button is held, the piece under the cursor is
                // offered to the chain.
                InputUp(hit);
            }
        }


        /// <summary>
        /// 获取某个类型的个数
        /// </summary>
        /// <param name="dicCount"></param>
        /// <returns></returns>
        private int GetMax(Dictionary<int, int> dicCount)
        {
            // Returns the key with the largest value. Ties keep the key seen first, and an empty
            // or all-zero dictionary yields 0; for example, {0:2, 1:5, 2:5} returns 1.
            int max = 0;
            int indexNum = 0;
            foreach (var item in dicCount)
            {
                if (item.Value > max)
                {
                    max = item.Value;
                    indexNum = item.Key;
                }
            }

            return indexNum;
        }

        /// <summary>
        /// 移除除去目标点，相连点
        /// </summary>
        /// <param name="removeFruitsItems"></param>
        /// <param name="AddFruitsItems"></param>
        private void TipRemove(List<FruitsItem> removeFruitsItems, List<FruitsItem> AddFruitsItems)
        {

            // Removes from the pool every piece already placed in a group, so TipHand's loop ends
            // once every piece belongs to a group.
            for (int i = 0; i < AddFruitsItems.Count; i++)
            {
                if (removeFruitsItems.Contains(AddFruitsItems[i]))
                {
                    removeFruitsItems.Remove(AddFruitsItems[i]);
                }
            }

        }

        /// <summary>
        /// 精灵全部匹配 1秒 5次结束后重新匹配
        /// </summary>
        private void StartTipHand()
        {
            // The hint targets the type of the first unfinished task element; when there is none,
            // no hint is shown.
            var taskElement = Singleton.CSharpSingleton<TaskManager>.Instance.TaskData.GetFirstNotFinishElement();
            if (taskElement == null)
            {
                return;
            }
            TipHand((FruitType)taskElement.type);

            // The largest connected group of that type needs at least three pieces, the minimum
            // for a clear; otherwise no hint is shown.
            if (TipHandItemPos.Count < 3)
            {
                return;
            }

            TipGame.SetActive(true);
            int index = 0;
            int Interval = 0;
            TipGame.transform.position = TipHandItemPos[index];

            // On each callback the hand tweens to the next waypoint over 0.5; after the last
            // waypoint it idles for five callbacks and starts over. With 4 waypoints, callbacks 1
            // to 4 move the hand, callbacks 5 to 9 count Interval up to 5 and reset index, and
            // callback 10 moves it to waypoint 0 again.
            timerInfo = Peach.Interval(0.5f, 0.1f,
                (num  ) => 
                {
                    if (index <= TipHandItemPos.Count - 1)
                    {
                        Vector3 v3 = TipHandItemPos[index];
                        TipGame.transform.DOMove(v3, 0.5f);
                        index++;
                    }
                    else
                    {
                        Interval += 1;
                        if (Interval >= 5 && index > TipHandItemPos.Count - 1)
                        {
                            index = 0;
                            Interval = 0;
                        }
                    }



                },-1,"StartTipHand");

        }
        private TimerInfo timerInfo;
        /// <summary>
        /// 结束提示
        /// </summary>
        private void EndTipHand()
        {
            // Does nothing until StartTipHand has created a timer; after that it hides the hand
            // and disposes the stored timer.
            if (timerInfo != null)
            {
                TipGame.SetActive(false);
                timerInfo.Dispose();
            }
        }


        /// <summary>
        /// 抬起事件
        /// </summary>
        private void MouseUpEvent()
        {

            // Release ends the chain whatever happens next and hides the connected-count display.
            firstFruitsItem = null;
            TipGameFalse();

            // Automatic-mode clears happen on tap, so a release in that mode only does the resets
            // above.
            if (IsAutimatically)
            {
                return;
            }

            // A chain of three or more clears at once. One step is spent, the red-packet progress
            // and flying red effect run, then each piece dies and the same number of replacements
            // is requested.
            if (RayFruitsItemList.Count >= 3)
            {
                StepData.Step.Value -= 1;
                RedPacketProgress();
                Peach.PlaySound(Consts.sound_remove);
                FlyRedMove(RayFruitsItemList[0].pos);
                List<FruitsItem> listRemove = new List<FruitsItem>();
                for (int i = 0; i < RayFruitsItemList.Count; i++)
                {
                    RayFruitsItemList[i].TipShow(false);
                    listRemove.Add(RayFruitsItemList[i]);
                }

                // The bomb count is taken before the pieces die, so BombRange can read it for this
                // group.
                _getBomNum = BombNum(RayFruitsItemList);
                for (int i = 0; i < listRemove.Count; i++)
                {
                    listRemove[i].Death();
                }
                EnterCreate(RayFruitsItemList.Count, false);
                // Recorded for SetMain's particle flight, read from the list before the list is
                // replaced below.
                _firstPos = RayFruitsItemList[0].pos;

                // isBomb is false here, and Task drops the report when the reference type is
                // special.
                Task(_taskType, GetTaskCount(RayFruitsItemList), false);

                
                // A long enough chain may leave a bomb where it started. The chain must reach
                // DateMessage FruitsCount and the BombProbability percent roll must succeed.
                // localPos is used because CreatInstans sets a local position under the same
                // parent.
                if (RayFruitsItemList.Count >= CSharpSingleton<DateMessage>.Instance.FruitsCount && IsRandomBattery(CSharpSingleton<DateMessage>.Instance.BombProbability))
                {
                    CleateBomb(RayFruitsItemList[0].localPos);
                }

                RayFruitsItemList = new List<FruitsItem>();

            }
            else
            {

                // A chain of one or two still clears if it holds a special piece. Those pieces die
                // one by one through CleanFruit, the task report is flagged isBomb, and no bomb is
                // created.
                if (IsCleanBomRed(RayFruitsItemList))
                {
                    StepData.Step.Value -= 1;
                    RedPacketProgress();
                    Peach.PlaySound(Consts.sound_remove);
                    FlyRedMove(RayFruitsItemList[0].pos);

                    List<FruitsItem> listRemove = new List<FruitsItem>();
                    for (int i = 0; i < RayFruitsItemList.Count; i++)
                    {
                        RayFruitsItemList[i].TipShow(false);
                        listRemove.Add(RayFruitsItemList[i]);
                    }

                    _getBomNum = BombNum(RayFruitsItemList);
                    CleanFruit(listRemove);
                    EnterCreate(RayFruitsItemList.Count, false);
                    _firstPos = RayFruitsItemList[0].pos;

                    Task(_taskType, GetTaskCount(RayFruitsItemList), true);


                }
                else
                {
                    // A short chain with no special piece is cancelled: a warning sound plays if
                    // anything was selected, and the highlights are removed.
                    if (RayFruitsItemList.Count > 0)
                    {
                        Peach.PlaySound(Consts.sound_warning);
                    }
                    for (int i = 0; i < RayFruitsItemList.Count; i++)
                    {
                        if (RayFruitsItemList[i] != null)
                        {
                            RayFruitsItemList[i].TipShow(false);
                        }
                    }
                }
                RayFruitsItemList = new List<FruitsItem>();
            }

            // Every release removes the drawn lines and the group glow that AutomaticTip switched
            // on across the board.
            for (int i = 0; i < lineGameList.Count; i++)
            {
                GameObject.Destroy(lineGameList[i]);
            }
            for (int i = 0; i < fruitsItemsList.Count; i++)
            {
                fruitsItemsList[i].BrgitShow(false);
            }
            lineGameList = new List<GameObject>();
        }

        /// <summary>
        /// 输入抬起
        /// </summary>
        /// <param name="hit"></param>
        private void InputUp(RaycastHit2D hit)
        {
            // Tag matching uses Contains, so any tag that includes "Fruites" counts as a piece.
            if (hit.collider != null && hit.transform.tag.Contains("Fruites"))
            {

                // With an empty chain, a resting piece under the cursor starts it: the piece is
                // highlighted, its type becomes the task type, and AutomaticTip lights up its
                // whole connected group as a preview.
                if (RayFruitsItemList.Count < 1)
                {
                    firstFruitsItem = hit.transform.GetComponent<FruitsItem>();

                    if (firstFruitsItem.getMagnitude > 0.2f)
                    {
                        return;
                    }


                    firstFruitsItem.TipShow(true);

                    firstFruitsItem = hit.transform.GetComponent<FruitsItem>();
                    _taskType = (int)firstFruitsItem.mFruitType;
                    RayFruitsItemList.Add(hit.transform.GetComponent<FruitsItem>());
                    SetPos(firstFruitsItem.pos, RayFruitsItemList.Count);
                    AutomaticTip(firstFruitsItem);

                    return;
                }
                else
                {

                    // Moving pieces, with getMagnitude above 0.2, are skipped, so dragging over
                    // falling pieces adds nothing.
                    FruitsItem item = hit.transform.GetComponent<FruitsItem>();

                    if (item.getMagnitude > 0.2f)
                    {
                        return;
                    }
                    // A chain started on a special piece takes its type from the next board piece
                    // touched; that piece becomes the reference and its group preview is shown.
                    if ((int)firstFruitsItem.mFruitType >= DateMessage.FirstMAX && fruitsItemsList.Contains(item))
                    {
                        firstFruitsItem = item;
                        AutomaticTip(firstFruitsItem);
                        _taskType = (int)firstFruitsItem.mFruitType;


                    }
                    // A piece joins when it matches the reference type or is special, is not
                    // already in the chain, is still on the board, and lies within lineDistance of
                    // any chained piece. Its line is drawn from the piece added last.
                    if (item.mFruitType == firstFruitsItem.mFruitType || (int)item.mFruitType >= DateMessage.FirstMAX)
                    {
                        if (!RayFruitsItemList.Contains(item))
                        {
                            if (fruitsItemsList.Contains(item))
                            {
                                if (IsMeet(RayFruitsItemList, hit.transform))
                                {
                                    item.TipShow(true);
                                    Peach.PlaySound(Consts.sound_connect);
                                    LineCreat(item.transform, RayFruitsItemList[RayFruitsItemList.Count - 1].transform);
                                    RayFruitsItemList.Add(item);
                                    SetPos(item.pos, RayFruitsItemList.Count);
                                }
                            }
                        }

                     
                    }

                   
                }
            }

        }

        /// <summary>
        /// 获取消除数量
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private int GetTaskCount(List<FruitsItem> items)
        {
            // Counts only non-null ordinary pieces, so special pieces in a clear add nothing to
            // the task. For example, three ordinary pieces and one special piece give 3.
            int Count = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i] != null)
                {
                    if ((int)items[i].mFruitType < DateMessage.FirstMAX)
                    {
                        Count += 1;
                    }
                }
            }

            return Count;
        }

        /// <summary>
        /// 每次消除水果后，将数量传给任务系统
        /// </summary>
        /// <param name="type"></param>
        /// <param name="count"></param>
        private void Task(int type, int count, bool IsBomb)
        {
            // Special types are not task targets, so nothing is published for them.
            if (type >= DateMessage.FirstMAX) { return; }
           
            var args = new FruitClearArgs()
            {
                type = type,
                count = count,
                isBomb = IsBomb,
            };

            Peach.PublishEvent(Consts.event_fruit_clear, args);
        }

        /// <summary>
        /// 是否有特殊水果
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        private bool IsCleanBomRed(List<FruitsItem> items)
        {
            // True when at least one piece in the list has a type id at or above FirstMAX.
            bool IsClean = false;

            for (int i = 0; i < items.Count; i++)
            {
                if ((int)items[i].mFruitType >= DateMessage.FirstMAX)
                {
                    IsClean = true;
                }
            }

            return IsClean;
        }

        /// <summary>
        /// True when the cursor is over a collider tagged exactly "Fruites"; Update uses it so the
        /// step popup opens only for presses on a piece.
        /// </summary>
        private bool isRayEnd
        {
            get
            {

                Vector3 v3 = uiCamera.ScreenToWorldPoint(Input.mousePosition);
                RaycastHit2D hit = Physics2D.Raycast(new Vector2(v3.x, v3.y), Vector2.zero);
                bool IsFinshType = false;
                if (hit.collider != null && hit.transform.CompareTag("Fruites"))
                {
                    IsFinshType = true;
                }
                return IsFinshType;

            }

        }

        /// <summary>
        /// 创建点击掉落模型
        /// </summary>
        /// <param name="pos"></param>
        private void CreatInstans(Vector3 pos, FruitType fruitType = FruitType.None)
        {
            // Needs the fruit prefab already loaded. Each piece is registered both in
            // fruitsItemsList and in fruitDic's list for its type, creating the key on first use,
            // so Remove can find it later.
            GameObject go = GameObject.Instantiate(fruitGame, ItemPanrt.transform);
            go.transform.localPosition = pos;
            FruitsItem item = go.GetComponent<FruitsItem>();
            item.SetFruitsItem(fruitType);
            fruitsItemsList.Add(item);
            if (!fruitDic.ContainsKey(fruitType))
            {
                fruitDic[fruitType] = new List<FruitsItem>();
            }
            fruitDic[fruitType].Add(item);
        }
        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="item"></param>
        private void Create(string path, Vector3 pos)
        {

            // Caps the board: once more than fuitGameNum pieces are tracked, further spawns are
            // dropped.
            if (fruitsItemsList.Count > fuitGameNum)
            {
                return;
            }

            // Until the prefab has loaded, each call starts its own load and spawns its piece in
            // that load's callback. The piece's type is chosen when the piece is made.
            if (fruitGame == null)
            {
                Peach.LoadAsync<GameObject>(path, (go) =>
                {
                    _fruitGame = go;
                    FruitType fruitType = (FruitType)fuitTypeLenth[Random.Range(0, fuitTypeLenth.Length)];
                    CreatInstans(pos, fruitType);
                });


            }
            else
            {
                FruitType fruitType = (FruitType)fuitTypeLenth[Random.Range(0, fuitTypeLenth.Length)];
                CreatInstans(pos, fruitType);
            }
        }
        /// <summary>
        /// 进来新的
        /// </summary>
        public void EnterCreate(int Count, bool IsFrist = false)
        {


            // The Count argument only sets the number of batches; the number of pieces spawned is
            // the shortfall below fuitGameNum. For example, with 47 of 50 tracked after a
            // three-piece clear, NumCount is 3 and repeatCount is 3 / 4 + 1 = 1.
            int NumCount = Count;
            NumCount = fuitGameNum - fruitsItemsList.Count;
            int repeatCount = Count / 4 + 1;
            bool IsLeftRight = false;
            float time = 0.2f;

            // A refill may replace one regular spawn with a red piece, rolled against
            // RedProbability; the opening fill never does.
            if (!IsFrist && IsRandomBattery(CSharpSingleton<DateMessage>.Instance.RedProbability))
            {
                CleateRed(CreatePos3[Random.Range(0, CreatePos3.Length)]);
                NumCount -= 1;
            }

            // Each batch spawns up to four pieces at the matching positions and subtracts them
            // from NumCount; once NumCount reaches zero, later batches spawn nothing.
            Peach.Interval(time, 0.4f,
               (num) =>
               {

                   for (int i = 0; i < num; i++)
                   {
                       // The opening fill alternates between mirrored rows, starting with
                       // CreatePos2 because IsLeftRight starts false.
                       if (IsFrist)
                       {
                           if (IsLeftRight)
                           {
                               if (NumCount >= 4)
                               {
                                   for (int j = 0; j < 4; j++)
                                   {
                                       Create(_fruitsItemPath, CreatePos1[j]);
                                   }
                                   NumCount -= 4;
                               }
                               else
                               {
                                   for (int j = 0; j < NumCount; j++)
                                   {
                                       Create(_fruitsItemPath, CreatePos1[j]);
                                   }
                                   NumCount = 0;
                               }
                           }
                           else
                           {

                               if (NumCount >= 4)
                               {
                                   for (int j = 0; j < 4; j++)
                                   {
                                       Create(_fruitsItemPath, CreatePos2[j]);
                                   }
                                   NumCount -= 4;
                               }
                               else
                               {
                                   for (int j = 0; j < NumCount; j++)
                                   {
                                       Create(_fruitsItemPath, CreatePos2[j]);
                                   }
                                   NumCount = 0;
                               }
                           }
                           IsLeftRight = !IsLeftRight;
                       }
                       else
                       {
                           // Refill batches always use the CreatePos3 points at y = 0.
                           if (NumCount >= 4)
                           {
                               for (int j = 0; j < 4; j++)
                               {
                                   Create(_fruitsItemPath, CreatePos3[j]);
                               }
                               NumCount -= 4;
                           }
                           else
                           {
                               for (int j = 0; j < NumCount; j++)
                               {
                                   Create(_fruitsItemPath, CreatePos3[j]);
                               }
                               NumCount = 0;
                           }




                       }
                   }
               }, repeatCount,"Create");

        }




        /// <summary>
        /// 炸弹个数
        /// </summary>
        /// <param name="go"></param>
        /// <returns></returns>
        private int BombNum(List<FruitsItem> items)
        {
            // Counts the pieces of type Bomb in the list; callers store the result in _getBomNum,
            // which BombRange reads.
            int num = 0;
            for (int i = 0; i < items.Count; i++)
            {
                if (items[i].mFruitType == FruitType.Bomb)
                {
                    num += 1;
                }
            }
            return num;
        }

        /// <summary>
        /// 创建炸弹
        /// </summary>
        /// <param name="pos"></param>
        private void CleateBomb(Vector3 pos)
        {
            // Spawns the bomb through the normal path, so it is registered like any other piece.
            FruitType fruitType = FruitType.Bomb;
            CreatInstans(pos, fruitType);
        }
        /// <summary>
        /// 范围
        /// </summary>
        /// <param name="pos"></param>
        public void BombRange(Vector3 pos)
        {
            //测试特殊需求，如果3个炸弹所在位置是固定的
            if (_getBomNum >= 2 && _getBomNum <= 4)
            {
                // When the last cleared group held two to four bombs, blasts go to the fixed
                // BombPos centres in turn instead of pos. With three bombs the calls use entries
                // 0, 1 and 2, and the index then wraps to 0. Any other count resets the index.
                pos = BombPos[_deathBomNum];
                _deathBomNum += 1;
                if (_deathBomNum > (_getBomNum - 1))
                {
                    _deathBomNum = 0;
                }
            }
            else
            {
                _deathBomNum = 0;
            }

            // The bomb animation starts now, and the blast itself runs in the callback below after
            // a delay of 1.
            CSharpSingleton<EffMessage>.Instance.InstansBomAni(pos);

            Peach.Delay(1,
                () =>
                {
                    Peach.PlaySound(Consts.sound_bomb);
                    CSharpSingleton<EffMessage>.Instance.InstansEff(pos, true);
                   
                    // Every tracked piece within BombBange of the centre dies, special pieces
                    // included. The pieces are collected first and killed in a second pass.
                    List<FruitsItem> removeBom = new List<FruitsItem>();
                    for (int i = 0; i < fruitsItemsList.Count; i++)
                    {
                        if (fruitsItemsList[i] != null && Vector3.Distance(fruitsItemsList[i].pos, pos) < CSharpSingleton<DateMessage>.Instance.BombBange)
                        {
                            removeBom.Add(fruitsItemsList[i]);
                        }
                           
                    }

                    for (int i = 0; i < removeBom.Count; i++)
                    {
                        removeBom[i].Death();
                    }


                    // Counts the destroyed ordinary pieces by type and reports each type once with
                    // isBomb set. For example, two of one type and three of another give two
                    // events, with counts 2 and 3.
                    Dictionary<int, int> fruitCount = new Dictionary<int, int>();
                    for (int i = 0; i < removeBom.Count; i++)
                    {
                        if ((int)removeBom[i].mFruitType < DateMessage.FirstMAX)
                        {
                            if (!fruitCount.ContainsKey((int)removeBom[i].mFruitType))
                            {
                                fruitCount[(int)removeBom[i].mFruitType] = 1;
                            }
                            else
                            {
                                fruitCount[(int)removeBom[i].mFruitType] += 1;
                            }
                        }
                       
                    }

                    foreach (KeyValuePair<int, int> item in fruitCount)
                    {
                        Task(item.Key, item.Value, true);
                    }

                    // Requests as many refills as pieces destroyed, so the board climbs back
                    // toward fuitGameNum.
                    EnterCreate(removeBom.Count, false);
                },"BombRange");


        }
        /// <summary>
        /// 创建红包
        /// </summary>
        /// <param name="pos"></param>
        private void CleateRed(Vector3 pos)
        {
            // Makes sure the Red key exists, then allows at most one red piece on the board at a
            // time.
            if (!fruitDic.ContainsKey(FruitType.Red))
            {
                fruitDic[FruitType.Red] = new List<FruitsItem>();
            }

            Debug.Log("红包11111");
            if (fruitDic[FruitType.Red].Count >= 1)
            {
                return;
            }
            Debug.Log("红包22222");
            FruitType fruitType = FruitType.Red;
            CreatInstans(pos, fruitType);

        }


        /// <summary>
        /// 移除物体
        /// </summary>
        /// <param name="item"></param>
        public void Remove(FruitsItem item)
        {
            // Drops the piece from both registries; for pieces made by CreatInstans, the type key
            // always exists.
            fruitsItemsList.Remove(item);
            fruitDic[item.mFruitType].Remove(item);
        }

        /// <summary>
        /// 移除空物体
        /// </summary>
        private void AllNullItemRemove()
        {
            // Looks for entries whose Unity objects have been destroyed, which compare equal to
            // null, and removes them by index.
            for (int i = 0; i < fruitsItemsList.Count; i++)
            {
                if (fruitsItemsList[i] == null)
                {
                    fruitsItemsList.RemoveAt(i);
                }
            }
            foreach (var item in fruitDic)
            {
                for (int i = 0; i < fruitDic[item.Key].Count; i++)
                {
                    if (fruitDic[item.Key][i] == null)
                    {
                        fruitDic[item.Key].RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// 逐个清理相同物体
        /// </summary>
        /// <param name="fruitsItems"></param>
        private void CleanFruit(List<FruitsItem> fruitsItems)
        {
            // Kills the pieces one at a time on timer callbacks, with the shared index stepping
            // through the list.
            int index = 0;
            Peach.Interval(0, 0.2f,
                (num) =>
                {
                    fruitsItems[index].Death();
                    index++;
                } , fruitsItems.Count - 1, "CleanFruit"

                );
        }

        /// <summary>
        /// 是否有水果在消除
        /// </summary>
        /// <returns></returns>
        private bool IsContains()
        {
            // True while any tracked piece reports getIsClean, that is, while it is in its clear
            // animation.
            for (int i = 0; i < fruitsItemsList.Count; i++)
            {
                if (fruitsItemsList[i] != null)
                {
                    if (fruitsItemsList[i].getIsClean)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 是否有水果移动
        /// </summary>
        /// <returns></returns>
        private bool IsMove()
        {
            // The board counts as moving only when more than five pieces have getMagnitude above
            // 0.2: five moving pieces return false, six return true.
            bool returnBool = false;
            int Count = 0;
            for (int i = 0; i < fruitsItemsList.Count; i++)
            {
                if (fruitsItemsList[i] != null)
                {
                    if (fruitsItemsList[i].getMagnitude > 0.2f)
                    {
                        Count += 1;
                        if (Count > 5)
                        {
                            returnBool = true;
                            return returnBool;
                        }
                    }
                }
            }
            return returnBool;
        }




        /// <summary>
        /// 是否满足条件
        /// </summary>
        /// <param name="fruitsItems"></param>
        /// <param name="trs"></param>
        /// <returns></returns>
        private bool IsMeet(List<FruitsItem> fruitsItems, Transform trs)
        {
            // True when trs is within lineDistance of any piece in the list, not only the last
            // one, so a chain can branch off an earlier piece.
            for (int i = 0; i < fruitsItems.Count; i++)
            {
                if (Vector3.Distance(fruitsItems[i].pos, trs.position) < DateMessage.Instance.lineDistance)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取最近的水果
        /// </summary>
        /// <param name="fruitsItems"></param>
        /// <param name="trs"></param>
        /// <returns></returns>
        private FruitsItem GetRecentlyFruits(List<FruitsItem> fruitsItems, Transform trs)
        {
            // Returns the first piece in list order that is within lineDistance of trs, which need
            // not be the nearest one, or null if there is none.
            for (int i = 0; i < fruitsItems.Count; i++)
            {
                if (Vector3.Distance(fruitsItems[i].pos, trs.position) < DateMessage.Instance.lineDistance)
                {
                    return fruitsItems[i];
                }
            }
            return null;
        }


        /// <summary>
        /// 创建线
        /// </summary>
        /// <param name="nextTrs"></param>
        /// <param name="selfTrs"></param>
        private void LineCreat(Transform nextTrs, Transform selfTrs, bool Automatic = false)
        {
            // Each segment is drawn in world space between the two pieces, with both ends moved 2
            // units along negative z so the line renders over them.
            if (lineItem == null)
            {
                Peach.LoadAsync<GameObject>(_lineItemPath, (go) =>
                {
                    _lineItem = go;
                    GameObject game = GameObject.Instantiate(_lineItem, lineItemPanrt.transform);
                    game.transform.localPosition = Vector3.zero;

                    Vector3[] p = new Vector3[] { selfTrs.transform.position + new Vector3(0, 0, -2), nextTrs.transform.position + new Vector3(0, 0, -2) };
                    game.GetComponent<LineRenderer>().SetPositions(p);

                    if (!Automatic)
                    {
                        lineGameList.Add(game);
                    }
                    else
                    {
                        lineAutomatic.Add(game);
                    }


                });
            }
            else
            {
                GameObject game = GameObject.Instantiate(lineItem, lineItemPanrt.transform);
                game.transform.localPosition = Vector3.zero;

                Vector3[] p = new Vector3[] { selfTrs.transform.position + new Vector3(0, 0, -2), nextTrs.transform.position + new Vector3(0, 0, -2) };
                // When the last chained piece is out of range of the new one, the join came
                // through an earlier piece, so the segment starts from a chained piece within
                // range instead.
                if (Vector3.Distance(nextTrs.transform.localPosition, selfTrs.transform.localPosition) >= DateMessage.Instance.lineDistance)
                {
                    Vector3 v3 = GetRecentlyFruits(RayFruitsItemList, nextTrs).transform.position + new Vector3(0, 0, -2);
                    p = new Vector3[] { v3, nextTrs.transform.position + new Vector3(0, 0, -2) };
                }
                game.GetComponent<LineRenderer>().SetPositions(p);

                if (!Automatic)
                {
                    lineGameList.Add(game);
                }
                else
                {
                    lineAutomatic.Add(game);
                }
            }


        }


        /// <summary>
        /// 创建线
        /// </summary>
        /// <param name="_item"></param>
        private void CreatLineGmae(Transform nextTrs, Transform selfTrs, List<GameObject> lineGameList)
        {
            // Needs _lineItem loaded. The segment goes into the caller's list, because the
            // parameter hides the lineGameList field here.
            GameObject game = GameObject.Instantiate(_lineItem, lineItemPanrt.transform);
            game.transform.localPosition = Vector3.zero;
            Vector3[] p = new Vector3[] { selfTrs.transform.position + new Vector3(0, 0, -2), nextTrs.transform.position + new Vector3(0, 0, -2) };
            game.GetComponent<LineRenderer>().SetPositions(p);
            lineGameList.Add(game);
        }

        /// <summary>
        /// 创建线
        /// </summary>
        /// <param name="nextTrs"></param>
        /// <param name="selfTrs"></param>
        private void LineAutCreat(Transform nextTrs, Transform selfTrs, List<GameObject> lineGameList)
        {
            // Loads the line prefab if needed, then draws the segment into the given list.
            if (lineItem == null)
            {
                Peach.LoadAsync<GameObject>(_lineItemPath, (go) =>
                {
                    _lineItem = go;
                    CreatLineGmae(nextTrs, selfTrs, lineGameList);
                });
            }
            else
            {
                CreatLineGmae(nextTrs, selfTrs, lineGameList);
            }
        }


        /// <summary>
        /// 随机概率
        /// </summary>
        private bool IsRandomBattery(int num)
        {
            // Random.Range with int arguments excludes the upper bound, so this draws 1 to 100 and
            // num acts as a percent. A num of 30 succeeds for 30 of the 100 values, 0 or less
            // never succeeds, and 100 or more always does.
            return Random.Range(1, 101) <= num;
        }


        /// <summary>
        /// 自动消除
        /// </summary>
        /// <param name="fruits"></param>
        private void AutomaticTip(FruitsItem fruits)
        {
            // Candidate pool for the preview: every piece of the same type plus all reds and
            // bombs, so those can join any group.
            List<FruitsItem> listColorType = new List<FruitsItem>();
            for (int i = 0; i < fruitDic[fruits.mFruitType].Count; i++)
            {
                listColorType.Add(fruitDic[fruits.mFruitType][i]);
            }
            if (fruitDic.ContainsKey(FruitType.Red))
            {
                for (int i = 0; i < fruitDic[FruitType.Red].Count; i++)
                {
                    listColorType.Add(fruitDic[FruitType.Red][i]);
                }
            }

            if (fruitDic.ContainsKey(FruitType.Bomb))
            {
                for (int i = 0; i < fruitDic[FruitType.Bomb].Count; i++)
                {
                    listColorType.Add(fruitDic[FruitType.Bomb][i]);
                }
            }
            List<FruitsItem> fruitlist = new List<FruitsItem>();
            fruitlist.Add(fruits);
            // Flood-fills from the starting piece and switches on the glow for the whole group;
            // MouseUpEvent turns it off on release.
            LookFruit(listColorType, fruits, fruitlist);
            for (int i = 0; i < fruitlist.Count; i++)
            {
                fruitlist[i].BrgitShow(true);
            }

        }
        /// <summary>
        /// 自动消除
        /// </summary>
        /// <param name="fruits"></param>
        private void ClickAutomatic(FruitsItem fruits, out List<FruitsItem> AutomaticallList, out List<FruitsItem[]> fruitsItemsLenth)
        {
            // Uses the same pool and flood fill as AutomaticTip, but also returns the edges found,
            // which StartAutomaticallyClean uses to draw the connecting lines.
            List<FruitsItem> listColorType = new List<FruitsItem>();
            for (int i = 0; i < fruitDic[fruits.mFruitType].Count; i++)
            {
                listColorType.Add(fruitDic[fruits.mFruitType][i]);
            }
            if (fruitDic.ContainsKey(FruitType.Red))
            {
                for (int i = 0; i < fruitDic[FruitType.Red].Count; i++)
                {
                    listColorType.Add(fruitDic[FruitType.Red][i]);
                }
            }

            if (fruitDic.ContainsKey(FruitType.Bomb))
            {
                for (int i = 0; i < fruitDic[FruitType.Bomb].Count; i++)
                {
                    listColorType.Add(fruitDic[FruitType.Bomb][i]);
                }
            }
            List<FruitsItem> fruitlist = new List<FruitsItem>();
            List<FruitsItem[]> fruitsItemsLenthList = new List<FruitsItem[]>();
            fruitlist.Add(fruits);
            LookFruit(listColorType, fruits, fruitlist, fruitsItemsLenthList);
            AutomaticallList = fruitlist;
            fruitsItemsLenth = fruitsItemsLenthList;
        }

        /// <summary>
        /// 跟当前点相连水果
        /// </summary>
        /// <param name="removeFruitsItems"></param>
        /// <param name="item"></param>
        /// <param name="AddFruitsItems"></param>
        /// <param name="fruitsItemsLenthList"></param>
        private void LookFruit(List<FruitsItem> removeFruitsItems, FruitsItem item, List<FruitsItem> AddFruitsItems, List<FruitsItem[]> fruitsItemsLenthList = null)
        {
            // Recursive depth-first fill. A candidate joins when it is non-null, within
            // lineDistance of item, not item itself, not already collected and at rest, and the
            // search then continues from it. Each join records one (item, found) edge, so n pieces
            // give n - 1 edges.
            for (int i = 0; i < removeFruitsItems.Count; i++)
            {
                if (removeFruitsItems[i] != null)
                {
                    if (Vector3.Distance(removeFruitsItems[i].pos, item.pos) < DateMessage.Instance.lineDistance)
                    {
                        if (removeFruitsItems[i] != item)
                        {
                            FruitsItem found = removeFruitsItems[i];
                            if (!AddFruitsItems.Contains(found))
                            {
                                if (found.getMagnitude <= 0.2f)
                                {
                                    AddFruitsItems.Add(found);

                                    if (fruitsItemsLenthList != null)
                                    {
                                        FruitsItem[] lenth = new FruitsItem[2] { item, found };
                                        fruitsItemsLenthList.Add(lenth);
                                    }
                                    LookFruit(removeFruitsItems, found, AddFruitsItems, fruitsItemsLenthList);
                                }

                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Returns false if the list is null or already holds the pair in either order, and true
        /// otherwise.
        /// </summary>
        private bool SetLine(FruitsItem[] fruitsItemsLenth, List<FruitsItem[]> fruitsItemsLenthList)
        {
            bool bools = true;
            if (fruitsItemsLenthList == null)
            {
                bools = false;
                return bools;
            }
            for (int i = 0; i < fruitsItemsLenthList.Count; i++)
            {
                if (fruitsItemsLenthList[i][0] == fruitsItemsLenth[1] && fruitsItemsLenthList[i][1] == fruitsItemsLenth[0])
                {
                    bools = false;
                    return bools;
                }
                if (fruitsItemsLenthList[i][0] == fruitsItemsLenth[0] && fruitsItemsLenthList[i][1] == fruitsItemsLenth[1])
                {
                    bools = false;
                    return bools;
                }

            }

            return bools;
        }


        /// <summary>
        /// 查找最大相连组作为提示位置
        /// </summary>
        /// <param name="type"></param>
        private void TipHand(FruitType type)
        {
            //水果个数
            _addItemNum = 0;
            // Splits all pieces of the type into connected groups: it picks a random remaining
            // piece, flood-fills within the remaining pool, removes that group, and repeats until
            // the pool is empty.
            TipHandItemPos = new List<Vector3>();
            fruytsLenthDic = new Dictionary<int, List<FruitsItem[]>>();
            List<FruitsItem> listColorType = new List<FruitsItem>();
            for (int i = 0; i < fruitDic[type].Count; i++)
            {
                listColorType.Add(fruitDic[type][i]);
            }

            //相连颜色的水果、
            Dictionary<int, List<FruitsItem>> AllTypeFruit = new Dictionary<int, List<FruitsItem>>();

            while (listColorType.Count > 0)
            {
                if (!AllTypeFruit.ContainsKey(_addItemNum))
                {
                    AllTypeFruit[_addItemNum] = new List<FruitsItem>();
                }
                if (!fruytsLenthDic.ContainsKey(_addItemNum))
                {
                    fruytsLenthDic[_addItemNum] = new List<FruitsItem[]>();
                }

                FruitsItem item = listColorType[Random.Range(0, listColorType.Count)];
                AllTypeFruit[_addItemNum].Add(item);
                if (item != null)
                {
                    // A destroyed (null) seed still forms a group of one, which TipRemove takes
                    // out of the pool so the loop can end.
                    LookFruit(listColorType, item, AllTypeFruit[_addItemNum]);
                }

                TipRemove(listColorType, AllTypeFruit[_addItemNum]);
                _addItemNum += 1;


            }

            // 所有的个数
            Dictionary<int, int> dicCount = new Dictionary<int, int>();
            foreach (var item in AllTypeFruit)
            {
                dicCount[item.Key] = item.Value.Count;
            }

            // The largest group wins. Its waypoints are its pieces in flood-fill order, each
            // shifted by (0.5, -0.5, 0).
            int max = GetMax(dicCount);

            for (int i = 0; i < AllTypeFruit[max].Count; i++)
            {
                TipHandItemPos.Add(AllTypeFruit[max][i].pos + new Vector3(0.5f, -0.5f, 0));
            }

        }

        /// <summary> 
        /// 提示手
        /// </summary>
        private void HandTipUpdate()
        {
            // Counts idle callbacks in manual mode. The tenth in a row starts the hint and clears
            // IsHandTip, so the hint starts once per idle spell, until the next release sets
            // IsHandTip again.
            if (!IsClick) return;

            if (!IsAutimatically)
            {
                if (IsHandTip)
                {
                    IsHandNum += 1;
                    if (IsHandNum >= 10)
                    {
                        StartTipHand();
                        IsHandTip = false;
                        IsHandNum = 0;
                    }
                }
                else
                {
                    // While IsHandTip is false, whether a press is in progress or a hint has
                    // already started, the counter stays at zero.
                    IsHandNum = 0;
                }
            }
        }




        /// <summary>
        /// 自动消除3个
        /// </summary>
        /// <param name="item"></param>
        private void StartAutomaticallyClean(FruitsItem item)
        {
            // Groups smaller than three are ignored, and no step is spent.
            List<FruitsItem> AutomaticallyEliminateList = new List<FruitsItem>();
            List<FruitsItem[]> fruitsItemsLenthList = new List<FruitsItem[]>();
            ClickAutomatic(item, out AutomaticallyEliminateList, out fruitsItemsLenthList);

            if (AutomaticallyEliminateList.Count < 3)
            {
                return;
            }

            // The step is spent and the red-packet effects run at tap time; the pieces are removed
            // only after the line animation.
            StepData.Step.Value -= 1;
            RedPacketProgress();
            FlyRedMove(AutomaticallyEliminateList[0].pos);
            for (int i = 0; i < AutomaticallyEliminateList.Count; i++)
            {
                AutomaticallyEliminateList[i].BrgitShow(true);
            }
            _firstPos = AutomaticallyEliminateList[0].pos;
            List<GameObject> lineGameList = new List<GameObject>();
            // Reveals the group piece by piece, one piece per timer callback.
            CreatLinetAutomatically(AutomaticallyEliminateList, fruitsItemsLenthList, lineGameList);
            // The delay grows with group size; for example, 5 pieces wait 5 * 0.1 + 0.5 = 1.0.
            Peach.Delay((AutomaticallyEliminateList.Count * 0.1f) + 0.5f,
                () =>
                {

                    Peach.PlaySound(Consts.sound_remove);
                    for (int i = 0; i < lineGameList.Count; i++)
                    {
                        GameObject.Destroy(lineGameList[i]);
                    }
                    lineGameList.Clear();



                    // Some pieces may have been removed by a blast by now, so only those still
                    // tracked are unhighlighted and killed.
                    _getBomNum = BombNum(AutomaticallyEliminateList);
                    for (int i = 0; i < AutomaticallyEliminateList.Count; i++)
                    {
                        if (fruitsItemsList.Contains(AutomaticallyEliminateList[i]))
                        {
                            AutomaticallyEliminateList[i].TipShow(false);
                        }
                    }

                    for (int i = 0; i < AutomaticallyEliminateList.Count; i++)
                    {
                        if (fruitsItemsList.Contains(AutomaticallyEliminateList[i]))
                        {
                            AutomaticallyEliminateList[i].Death();
                        }


                    }



                    // Reports the tapped piece's type with the count of ordinary pieces in the
                    // group, then requests refills.
                    Task((int)item.mFruitType, GetTaskCount(AutomaticallyEliminateList), false);
                    EnterCreate(AutomaticallyEliminateList.Count, false);

                    // On this path the group must be strictly larger than FruitsCount before the
                    // bomb roll, and the first piece must still exist.
                    if (AutomaticallyEliminateList.Count > CSharpSingleton<DateMessage>.Instance.FruitsCount && IsRandomBattery(CSharpSingleton<DateMessage>.Instance.BombProbability) && AutomaticallyEliminateList[0] != null)
                    {
                        CleateBomb(AutomaticallyEliminateList[0].localPos);
                    }
                    TipGameFalse();
                    AutomaticallyEliminateList = new List<FruitsItem>();


                }, "line"
                );
        }


        /// <summary>
        /// 一个个消除
        /// </summary>
        /// <param name="AutomaticallyEliminateList"></param>
        /// <param name="fruitsItemsLenthList"></param>
        /// <param name="lineGameList"></param>
        private void CreatLinetAutomatically(List<FruitsItem> AutomaticallyEliminateList, List<FruitsItem[]> fruitsItemsLenthList, List<GameObject> lineGameList)
        {
            // Callback k, counting from 0, highlights piece k, shows the running count k + 1, and
            // draws edge k if there is one. With n pieces and n - 1 edges, the last callback draws
            // no line.
            int autNum = 0;
            Peach.Interval(0.1f, 0.1f,
                (num) =>
                {
                    if (autNum <= AutomaticallyEliminateList.Count - 1)
                    {
                        AutomaticallyEliminateList[autNum].TipShow(true);
                        SetPos(AutomaticallyEliminateList[autNum].pos, autNum + 1);
                    }

                    if (autNum <= fruitsItemsLenthList.Count - 1)
                    {
                        if (fruitsItemsLenthList[autNum][0] != null && fruitsItemsLenthList[autNum][1] != null)
                        {
                            Peach.PlaySound(Consts.sound_connect);
                            LineAutCreat(fruitsItemsLenthList[autNum][0].transform, fruitsItemsLenthList[autNum][1].transform, lineGameList);
                        }
                    }

                    autNum++;


                }, AutomaticallyEliminateList.Count, "Create");

        }



        /// <summary>
        /// 销毁物体
        /// </summary>
        /// <param name="go"></param>
        public void DestroyGame(GameObject go)
        {
            GameObject.Destroy(go);
        }

        private void SetPos(Vector3 pos, int Count)
        {
            // Publishes the connected-count display at pos showing Count; TipGameFalse publishes
            // the hidden state.
            ShowConnectedCountArgs showConnectedCountArgs = new ShowConnectedCountArgs(true, pos, Count);
            Peach.PublishEvent(Consts.event_show_connected_count, showConnectedCountArgs);
        }

        private void TipGameFalse()
        {
            ShowConnectedCountArgs showConnectedCountArgs = new ShowConnectedCountArgs(false, Vector3.zero, 0);

            Peach.PublishEvent(Consts.event_show_connected_count, showConnectedCountArgs);
        }


        public void SetMain(int type)
        {
            // Sets up the UIParticleMove on UIMain to fly from _firstPos to the task target with
            // the sprite for the given type, then calls BoombToCollectCurrency. Nothing happens if
            // UIMain is not found.
            UIMain main = (UIMain)Peach.FindPage("UIMain");
            if (main != null)
            {
                var uiparticleMove = main.transform.Find("UIParticleMoveMain").GetComponent<UIParticleMove>();
                uiparticleMove.SetPos(_firstPos, TaskManager.Instance.TargetElementPos, true);
                uiparticleMove.SpriteName = DateMessage.GetFruitSpriteName(type);
                uiparticleMove.BoombToCollectCurrency(5);
            }
        }


        /// <summary>
        /// 相机适配问题调试更改
        /// </summary>
        public void MainCameraAdjust()
        {
            // Ratio of the design aspect to the screen aspect. For example, a 1080x1920 design
            // (0.5625) on a 1080x2340 screen (0.4615) gives about 1.22 and a size of about 8.5,
            // while wider screens give a ratio below 1 and the size stays 7.
            float num = DateMessage.Instance.Width * 1.0f / DateMessage.Instance.Height / ((Screen.width * 1.0f) / Screen.height);
            if (uiCamera.orthographic)
            {
                uiCamera.orthographicSize = Mathf.Max(7, num * 7);
            }
            else
            {
                uiCamera.fieldOfView = Mathf.Max(7, num * 7);
            }
        }

        /// <summary>
        /// 红包刷新
        /// </summary>
        private void RedPacketProgress()
        {
            // Adds the level's RemoveReward to in-level red packet progress. It is called once per
            // clear action, alongside the step cost.
            CSharpSingleton<PlayerDataManager>.Instance.AddRedPacketProgress(RedPacketSourceType.InLevel, levelEntryDate.RemoveReward);
        }

        /// <summary>
        /// 飞红包
        /// </summary>
        private void FlyRedMove(Vector3 pos)
        {
            UIMain main = (UIMain)Peach.FindPage("UIMain");
            // The null-conditional call skips the effect when UIMain is not found.
            main?.RedFlyMove(pos);
        }
    }
}
