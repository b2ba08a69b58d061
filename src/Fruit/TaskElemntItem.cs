/*
 * Shows one fruit requirement of a task. Init records the fruit type and the starting remaining
 * count, loads the fruit sprite from the main atlas asynchronously, then calls Refresh. Refresh
 * switches between the finished and not-finished views and prints the remaining count as "X"
 * followed by the number.
 */
using DG.Tweening;
using Fruit.Data;
using Game.Fruits;
using FennoLix;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

namespace Fruit
{
    public class TaskElemntItem : MonoBehaviour
    {
        private const float tween_duration = 0.8f;

        private const float tween_delay = 0.8f;

        public Image ImgFruiot;

        public Text TxtNotMeetNumber;

        public GameObject FinishedGo;

        public GameObject NotFinishGo;

        private int _type;

        public int Type { get { return _type; } }

        private int _oldRemainCount;

        public void Init(TaskElement taskElement)
        {
            _type = taskElement.type;
            _oldRemainCount = taskElement.RemainCount;
            var spriteName = DateMessage.GetFruitSpriteName(taskElement.type); //生成水果
            Peach.LoadAsync<SpriteAtlas>(Consts.MAIN_ATLAS_PATH, (atlas) =>
            {
                this.ImgFruiot.sprite = atlas.GetSprite(spriteName);
            });

            Refresh(taskElement);
        }

        public void Refresh(TaskElement taskElement)
        {

            // Finished means count minus finishCount is exactly zero. TaskManager.UpdateTasks caps
            // each credit at the remaining amount, so this difference does not go below zero
            // there.
            if (taskElement.count - taskElement.finishCount == 0)
            {
                FinishedGo.SetActive(true);
                NotFinishGo.SetActive(false);
                
            }
            else
            {

                FinishedGo.SetActive(false);
                NotFinishGo.SetActive(true);
                TxtNotMeetNumber.text = "X" + taskElement.RemainCount.ToString();
            }
        }
    }
}
