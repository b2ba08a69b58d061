/*
 * Runs the main game page. It wires the buttons to popups, ads and analytics events, and listens
 * for level, step, red-packet and connected-count events to refresh its display. A one-second
 * timer drives step recovery, the free-step countdown and the auto-play timer. Creating the page
 * starts the level and fills in the display, and each level-start event repeats that.
 */
using System;
using DG.Tweening;
using Fruit.Server;
using Game.Cfg;
using Game.Fruits;
using ObreNo.AdsManager;
using FennoLix;
using FennoLix.Event;
using FennoLix.Page;
using FennoLix.SdkBridge;
using Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using FennoLix.Data;
using UniRx.Async;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using Object = UnityEngine.Object;
using DG.Tweening.Core;
using Fruit.Data;
using TMPro;
using UniRx;

namespace Fruit
{
	public class UIMain : PageBase
	{
		protected override void OnPageAwake()
		{
			BtnWithdraw.onClick.AddListener(OnClickWithDraw);
			BtnSevenDayAward.onClick.AddListener(OnClickSignIn);
			BtnSetting.onClick.AddListener(OnClickSetting);
			BtnGetStep.onClick.AddListener(OnClickGetStep);
			BtnWheel.onClick.AddListener(OnClickWheel);
			BtnAutoPlay.onClick.AddListener(OnClickAutoPlay);
			BtnUseBmob.onClick.AddListener(OnClickUseBomb);
			BtnOnlineAward.onClick.AddListener(OnClickOnlineAward);

			RegistEvent();
			
			
			// OnUpdate runs on every one-second tick. curTime is read from the server clock only
			// here. After that, UpdateFreeGetStepRemainTime adds one to it each tick.
			_timer = Peach.Interval(1f, OnUpdate);
			curTime = ServerManager.ServerTime.NowStamp;
		}

		void RegistEvent()
		{
			Peach.RegisterEvent(Consts.event_update_red_packet_progress, OnRedOacketProgressChanged, this);
			Peach.RegisterEvent(Consts.event_start_level, args => OnStartLevel(), this);
			Peach.RegisterEvent(Consts.event_pass_level, OnPassLevel, this);
			Peach.RegisterEvent(Consts.event_level_changed, x => UpdateLevelState(), this);
			Peach.RegisterEvent(Consts.event_step_update, OnStepChanged, this);
			Peach.RegisterEvent(Consts.event_show_connected_count, args =>
			{
				OnShowConnectedCount(args.Get<ShowConnectedCountArgs>(0));
			}, this);
		}

		private FennoLix.Timers.TimerInfo _timer;

		protected override void OnPageDestroy()
		{
			base.OnPageDestroy();
			// Disposing the timer stops the per-second updates once the page is destroyed.
			_timer.Dispose();
		}

		protected override void OnPageCreate(Arguments args)
		{
			base.OnPageCreate(args);
			AddStepGo.Init(0);
			OnStartLevel();
			
			ShowInteractiveAd(true);
		}

		void OnStartLevel()
		{
			Debug.Log("OnStartLevel " + PlayerDataManager.Instance.UserInfo.level);
			InitLevel();
			UpdatePage();
		}

		void OnUpdate(int count)
		{
			UpdateAutoAddStep();
			UpdateFreeGetStepRemainTime();
			UpdateAutoPlayRemainTime();
		}


		private bool _isLevelInit;

		void InitLevel()
		{
			var gameMessage = GameMessage.Instance;
			int level = PlayerDataManager.Instance.UserInfo.level;
			// The first level start calls GameMessage.Init. Every later start only passes on the
			// new level.
			if (_isLevelInit)
			{
				gameMessage.UpdateLevel(level);
			}
			else
			{
				gameMessage.Init(level);
                _isLevelInit = true;
			}
			
			// Auto-play time left over from before carries into the new level, so automatic play
			// turns back on.
			if (ItemData.AutoPlayRemainTime > 0)
			{
				gameMessage.IsAutimatically = true;
			}
			
			
			TaskManager.Instance.StartLevel();
			Peach.PublishEvent(Consts.event_task_init);
			
			
		}

		void UpdatePage()
		{
			UpdateRedPacketState();
            UpdateRedPacketTips();
			UpdateLevelState();
			UpdateCanUsedStep();
            
			OnShowConnectedCount(new ShowConnectedCountArgs(false, Vector2.zero, 0));
		}

		public Button BtnWithdraw;
		public TMP_Text TxtRedOacketProgress;
        public GameObject RedPacketTipsGo;
        public TMP_Text TxtRedPacketTips; //下一个红包起点信息内容的文本显示浮框
        public float RedPacketTipsDuration = 5f;

		const float tween_duration = 0.5f;

		void UpdateRedPacketState()
		{
			float current_progress = PlayerDataManager.Instance.RedPacketInfo.current_progress;
			// Progress is stored as a fraction. Multiplying by 10000, rounding, then dividing by
			// 100 gives a percentage with two decimals. For example, 0.123456 becomes 1235, shown
			// as 12.35%.
			TxtRedOacketProgress.text = $"{Mathf.RoundToInt(current_progress * 10000) / 100f}%";
		}

		void OnRedOacketProgressChanged(EventArguments args)
		{
			var e = args.Get<RedPacketProgressUpdateArgs>(0);
			float toValue = PlayerDataManager.Instance.RedPacketInfo.current_progress;

			DOTween.To((float value) => { TxtRedOacketProgress.text = $"{Mathf.RoundToInt(value * 10000) / 100f}%"; }
				, e.oldValue,
				toValue, tween_duration);
		}

        async void UpdateRedPacketTips() //红包提示浮窗
        {
            RedPacketTipsGo.SetActive(true);
            int level = PlayerDataManager.Instance.UserInfo.level;
            var entries = Peach.GetCfg<Money>().GetentryList();
            
            // Uses the first entry, in list order, whose Level is above the player's. For example,
            // level 7 against an entry at 10 shows a gap of 3. If no entry qualifies, the text
            // keeps its old content.
            for (int i = 0; i < entries.Count; i++)
            {
                var entry = entries[i];
                if (level < entry.Level)
                {
                    TxtRedPacketTips.text = $"还差{entry.Level - level}关可以开启新红包";
                    break;
                }
            }
            
           // The tip hides after RedPacketTipsDuration seconds, with the default of 5 becoming
           // 5000 ms. Because the method is async void, callers don't wait for this.
           await UniTask.Delay((int)(RedPacketTipsDuration * 1000));
           RedPacketTipsGo.SetActive(false);
        }
		void OnPassLevel(EventArguments args)
		{
			PopupOpenType data = new PopupOpenType()
			{
				popup = PopupType.StageClear
			};
			Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup4", data);
			
			OnShowConnectedCount(new ShowConnectedCountArgs(false, Vector2.zero, 0));
		}

		public Button BtnSevenDayAward;
		public Button BtnSetting;
		public TMP_Text TxtCurLevel;
		public TMP_Text TxtCanUsedStep;
		public Image SliderCanUsedStep;
		public AddStepWidget AddStepGo;
		public Button BtnGetStep;
		public TMP_Text TxtGetStepTime;
		public Button BtnWheel;
		public Button BtnAutoPlay;
		public Button BtnUseBmob;
		public Button BtnOnlineAward;
		
		public RectTransform ConnectedCountGo;
		public TMP_Text TxtConnectedCount;
		
		public Image RedImg;
		public UIParticleMove UIParticleMove1;

		void UpdateLevelState()
		{
			PlayerDataManager playerDataManager = PlayerDataManager.Instance;
			
			var level = playerDataManager.UserInfo.level;
			
			TxtCurLevel.text = level.ToString();
			BtnAutoPlay.interactable = level >= playerDataManager.BaseConfig.auto_eliminate_open_level;
		}


		void OnStepChanged(EventArguments args)
		{
			var e = args.Get<StepUpdateArgs>(0);
			//最后一刻增加体力, 用这个过渡
			AddStepGo.Init(e.changedValue);
			DOTween.To((float value) => { TxtCanUsedStep.text = ((int) value).ToString(); }, e.oldValue,
				StepData.Step.Value, tween_duration);
		}

		void UpdateCanUsedStep()
		{
			TxtCanUsedStep.text = StepData.Step.Value.ToString();
		}
		
		
		void UpdateAutoAddStep()
		{
			GameObject go = SliderCanUsedStep.transform.parent.gameObject;
		
			var config = PlayerDataManager.Instance.BaseConfig;
			// Recovery runs only while steps are below start_recover_step_count. At or above that,
			// the bar's parent is hidden and the stored countdown is left untouched.
			if (StepData.Step.Value >= config.start_recover_step_count)
			{
				go.SetActive(false);
				return;
			}
		
			go.SetActive(true);

			var remainTime = StepData.AutoAddStepRemainTime.Value;
			// A stored 0 means no countdown is in progress, so it starts again from
			// recover_duration. With a duration of 60, the first tick stores 59. A tick that
			// starts at 1 drops it to 0, adds a step and stores 0, so the next tick starts again
			// at 59.
			if (remainTime == 0)
				remainTime = config.recover_duration;
			
			remainTime--;

			if (remainTime == 0)
				StepData.Step.Value += 1;
			
			StepData.AutoAddStepRemainTime.Value = remainTime;

			// The bar shows the fraction of time elapsed. For example, a duration of 60 with 45
			// remaining fills it to 0.25.
			SliderCanUsedStep.fillAmount = (float)(config.recover_duration - remainTime) / config.recover_duration;
		}

		private long curTime;
		void UpdateFreeGetStepRemainTime()
		{
			// With more than a minute left, the text shows whole hours and leftover minutes. For
			// example, 5430 seconds gives 1 hour (5430/3600) and 30 minutes (90%60). Otherwise the
			// text is hidden and event_step_nextTime is published on every tick for as long as
			// that holds.
			if (StepData.NextTime.Value>curTime+60)
			{
				TxtGetStepTime.SetActive(true);
				TxtGetStepTime.text = ((StepData.NextTime.Value - curTime) / 3600) + "小时" + ((StepData.NextTime.Value-curTime)/60%60) + "分";
			}
			else
			{
				TxtGetStepTime.SetActive(false);
				//免费领体力
				Peach.PublishEvent(Consts.event_step_nextTime);
			}
			curTime++;
		}
		
		void UpdateAutoPlayRemainTime()
		{
			// 如果按钮灰色
			if (!GameMessage.Instance.IsClick)
				return;
			
			int remainTime = ItemData.AutoPlayRemainTime;
			if (remainTime > 0)
			{
				remainTime -= 1;
				// When the time reaches zero, auto-play is switched off and a toast is shown.
				// Storing 0 afterwards is what lets OnClickAutoPlay start it again.
				if (remainTime == 0)
				{
					GameMessage.Instance.IsAutimatically = false;
					UIToastPopup.Show("一键消除功能时间已用完");
				}

				ItemData.AutoPlayRemainTime = remainTime;
			}
		}

		/// <summary>
		/// 连接数量
		/// </summary>
		/// <param name="args"></param>
		void OnShowConnectedCount(ShowConnectedCountArgs args)
		{
			if (args.isShow)
			{
				ConnectedCountGo.gameObject.SetActive(true);
				TxtConnectedCount.text = args.count.ToString();
				Camera camera = PageManager.Instance.UICamera;
				Vector2 pos = Vector2.zero;
				// Projects the world position to a screen point through the UI camera, then
				// converts that point into this page's local RectTransform space.
				var p = camera.WorldToScreenPoint(args.uiPos);
				pos.Set(p.x, p.y);
				Vector2 pos2;
				RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), pos, camera, out pos2);
				ConnectedCountGo.anchoredPosition3D = pos2;

			}
			else
			{
				ConnectedCountGo.gameObject.SetActive(false);
			}
		}
		
		public void RedFlyMove(Vector3 pos)
		{
			UIParticleMove1.SetPos(pos, RedImg.transform.position,true);

			UIParticleMove1.BoombToCollectCurrency(5);
		}

		void OnClickWithDraw()
		{
           Peach.OpenPageAsyncForget("StageRedPack/Prefabs/UIStageRedPack");
           LogEvent(EventKeys.cus_exchange_open);
           ShowInteractiveAd(false);
		}

		void OnClickSignIn()
		{
			Peach.OpenPageAsync<UISignIn>(Consts.PAGE_SIGN_IN_PATH);
			
			ShowInteractiveAd(false);
		}

		void OnClickSetting()
		{
			Peach.OpenPageAsyncForget("Setup/Prefabs/UISetup");
			
			ShowInteractiveAd(false);
		}

		void OnClickGetStep()
		{
			PopupOpenType data =new PopupOpenType()
			{
			};
			
			// This uses the same one-minute threshold as the countdown. Time still remaining opens
			// the supply-step popup. Otherwise the free-step popup opens and the event is logged.
			if (StepData.NextTime.Value > curTime + 60)
			{
				data.popup = PopupType.SupplyStep;
			}
			else
			{
				data.popup = PopupType.FreeStep;
				LogEvent(EventKeys.cus_steps);
			}

			Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", data);
			
			ShowInteractiveAd(false);
			
		}

		void OnClickWheel()
		{
			Peach.OpenPageAsyncForget("Wheel/Prefabs/UIWheel");
			LogEvent(EventKeys.cus_turntablereward);
			ShowInteractiveAd(false);
		}

		async void OnClickAutoPlay()
		{
			LogEvent(EventKeys.cus_auto);
			//看过广告重置
			if (ItemData.AutoPlayRemainTime == 0)
			{
				if (ItemData.AutoPlayFreeUsed.Value)
				{
					ShowInteractiveAd(false);
                    bool isSuccess = await AdsManager.Instance.ShowAd("ad_common", EventKeys.ad_auto);
                    if (isSuccess)
                    {
                        ShowInteractiveAd(true);
                        StartAutoPlay();
                    }
						
				}
				else
				{
					ItemData.AutoPlayFreeUsed.Value = true;
					StartAutoPlay();
				}
			}
			else 
			{
				UIToastPopup.Show("功能已开启");
			}
		}

		void StartAutoPlay()
		{
			ItemData.AutoPlayRemainTime = PlayerDataManager.Instance.BaseConfig.auto_eliminate_duration;
			GameMessage.Instance.IsAutimatically = true;
		}
		
		void OnClickUseBomb()
		{
			LogEvent(EventKeys.cus_bomb);
			int count = ItemData.BombCount.Value;
			// With no bombs, the button opens the supply popup. Otherwise it fires a bomb at a
			// fixed point and uses up one bomb.
			if (count == 0)
			{
				PopupOpenType data = new PopupOpenType()
				{
					popup = PopupType.SupplyBomb
				};
				Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup1", data);
				ShowInteractiveAd(false);
			}
			else
			{
				GameMessage.Instance.BombRange(new Vector3(0, -2, 10));
				count -= 1;
				ItemData.BombCount.Value = count;
			}
		}

		void OnClickOnlineAward()
		{
			LogEvent(EventKeys.cus_online);
			
			ShowInteractiveAd(false);
			PopupOpenType data = new PopupOpenType()
			{
				popup = PopupType.Online,
			};
			Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup2", data);
		}

		static void LogEvent(string key)
		{
			Peach.SdkMgr.LogEvent(key, EventKeys.Uid, EventPlatform.All);
		}

		static void ShowInteractiveAd(bool isShow)
		{
            if (isShow)
            {
                AdsManager.Instance.ShowInteractiveAd();
            }
            else
            {
                AdsManager.Instance.RemoveAD();
            }

        }
	}
}
