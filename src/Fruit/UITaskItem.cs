/*
 * Drives one task card: picks the one- or two-element layout, loads the task's character prefab by
 * id and tweens it from SpawnPosition to the origin, and shows the element UI only when that
 * move-in ends. Refresh pushes new element state. When the task is finished, UnloadCharacter
 * waits, hides the UI, slides the character out, releases the prefab and then takes the next task
 * from TaskManager.Instance.NewTasks into Init. The methods share _characterTransform, the two
 * tweeners and _taskId, where -1 means the card holds no task.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UniRx.Async;
using FennoLix;
using UnityEngine;
using UnityEngine.UI;
using Fruit.Data;

namespace Fruit
{
    public class UITaskItem : MonoBehaviour
    {
        /// <summary>
        /// Used by both the move-in and the move-out tween; the 1200 ms wait in UnloadCharacter
        /// matches it.
        /// </summary>
        private const float character_tween_duration = 1.2f;
        private const float character_move_out_delay = 1.5f;
        public GameObject UIRootGo;
        public GameObject OneElementGo;
        public TaskElemntItem OneElementItem;
        public GameObject TwoElementGo;
        public TaskElemntItem[] TwoElemntItems;
        public GameObject CharacterRootGo;
        public Vector3 SpawnPosition;

        private int _characterId;
        private Transform _characterTransform;

        /// <summary>
        /// -1 means no task is shown; Refresh sets it back to -1 once the task is finished.
        /// </summary>
        private int _taskId = -1;
        private int _elementCount;
        public int TaskId
        {
            get => _taskId;
        }

        private Tweener _tweenerMoveIn;
        private Tweener _tweenerMoveOut;
        /// <summary>
        /// Any element count other than 1 uses the two-element layout, and element i goes to
        /// TwoElemntItems[i], so the count must not exceed that array's length.
        /// </summary>
        public void Init(TaskEntity task)
        {
            _taskId = task.TaskId;
            _characterId = task.CharacterId;
            _elementCount = task.Elements.Count;
            if (_elementCount == 1)
            {
                OneElementGo.SetActive(true);
                TwoElementGo.SetActive(false);
                OneElementItem.Init(task.Elements[0]);
            }
            else
            {
                OneElementGo.SetActive(false);
                TwoElementGo.SetActive(true);
                for (int i = 0; i < _elementCount; i++)
                {
                    TaskElement element = task.Elements[i];
                    TwoElemntItems[i].Init(element);
                }
            }
            
            // The UI stays hidden until the move-in tween's onComplete turns it back on.
            UIRootGo.SetActive(false);
            // Removes any character left from the previous task before the new one is loaded.
            Clear();
            LoadCharacter();
            // A single retry: if no character has been spawned under the root after one second,
            // the root is cleared and the load is started again.
            Peach.Delay(1f, () =>
            {
                if (CharacterRootGo.transform.childCount != 0) return;
                Debug.Log("LoadCharacter failed!");
                Clear();
                LoadCharacter();
            });
        }

        private void LoadCharacter()
        {
            Peach.LoadAsync<GameObject>($"Characters/Prefabs/{_characterId}", OnCharacterLoaded);
        }

        private void OnCharacterLoaded(GameObject go)
        {
            _characterTransform = Instantiate(go, CharacterRootGo.transform).transform;
            _characterTransform.localPosition = SpawnPosition;
            _tweenerMoveIn = _characterTransform.DOLocalMove(Vector3.zero, character_tween_duration);
            // The element UI appears only after the character reaches the origin.
            _tweenerMoveIn.onComplete = () => { UIRootGo.SetActive(true); };
            _tweenerMoveIn.SetEase(Ease.OutBack);
        }

        /// <summary>
        /// With two elements each one is matched to its item by type, so every element type must
        /// match an item; GetTaskElemntItem returns null otherwise.
        /// </summary>
        public void Refresh(TaskEntity task)
        {
            int count = task.Elements.Count;
            if (count == 1)
            {
                OneElementItem.Refresh(task.Elements[0]);
            }
            else
            {
                for (int i = 0; i < count; i++)
                {
                    TaskElement element = task.Elements[i];
                    GetTaskElemntItem(element.type).Refresh(element);
                }
            }

            if (task.IsFinished)
            {
                // _taskId is reset at once, while the unload keeps running asynchronously.
                UnloadCharacter();
                _taskId = -1;
            }
        }

        /// <summary>
        /// Timeline: wait 1.5 s, hide the UI, slide to local x = -1000 over 1.2 s (the tween's
        /// onComplete releases and destroys the character), wait another 1.2 s, then clear the card
        /// and load the next task.
        /// </summary>
        private async void UnloadCharacter()
        {
            await UniTask.Delay(1500, false, PlayerLoopTiming.Update);
            UIRootGo.SetActive(false);

            float x = -1000;
            _tweenerMoveOut = _characterTransform.DOLocalMoveX(x, character_tween_duration);
            _tweenerMoveOut.onComplete = () =>
            {
                Peach.Release($"Characters/Prefabs/{_characterId}");
                Destroy(_characterTransform.gameObject);
                _characterTransform = null;
            };
            
            await UniTask.Delay(1200, false, PlayerLoopTiming.Update);
            Clear();
            ReInitTask();
        }
        private void Clear()
        {
            // Killing the move-in tween keeps its callback from running on an object that is about
            // to be destroyed; the move-out tween is completed, so its callback releases the character.
            if(_tweenerMoveIn != null)
                _tweenerMoveIn.Kill();
            if(_tweenerMoveOut != null)
                _tweenerMoveOut.Kill(true);
            for (int i = 0, count = CharacterRootGo.transform.childCount; i < count; i++)
            {
                Destroy(CharacterRootGo.transform.GetChild(i).gameObject);
            }

            _characterTransform = null;
        }

        /// <summary>
        /// If the queue is empty, nothing is loaded and the card stays empty with _taskId at -1.
        /// </summary>
        private void ReInitTask()
        {
            Queue<TaskEntity> queue = TaskManager.Instance.NewTasks;
            if (queue.Count > 0)
            {
                TaskEntity task = queue.Dequeue();
                Init(task);
            }
        }

        public TaskElemntItem GetTaskElemntItem(int type)
        {
            // With a single element, OneElementItem is returned whatever the type.
            if (_elementCount == 1)
            {
                return OneElementItem;
            }
            for (int i = 0; i < _elementCount; i++)
            {
                TaskElemntItem item = TwoElemntItems[i];
                if (item.Type == type)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
