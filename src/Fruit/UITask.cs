/*
 * Binds running tasks to a fixed array of UITaskItem slots. On the task-init event it fills slots
 * in order with running tasks and hides the unused ones. On the task-update event it finds the
 * slot for TaskManager's target task and element and stores that element's position in
 * TargetElementPos. It then refreshes the slot of every running task, found by TaskId.
 */
using DG.Tweening;
using Fruit.Data;
using FennoLix;
using FennoLix.Event;
using Singleton;
using UnityEngine;
using UnityEngine.UI;
using Game.Fruits;

namespace Fruit
{
    public class UITask : MonoBehaviour
    {
        public UITaskItem[] UITaskItems;
        private void Awake()
        {
            Peach.RegisterEvent(Consts.event_task_init, OnTaskInit, this);
            Peach.RegisterEvent(Consts.event_task_update, OnTaskUpdate, this);
        }

        private void OnTaskInit(EventArguments args)
        {
            var taskList = TaskManager.Instance.TaskData.Tasks;


            // index counts only running tasks, so slot k holds the k-th running task in list
            // order.
            int index = 0;
            for (int i = 0; i < taskList.Count; i++)
            {
                var task = taskList[i];
                if (!task.IsRunning)
                {
                    continue;
                }

                var uiTaskItem = UITaskItems[index];

                uiTaskItem.gameObject.SetActive(true);
                uiTaskItem.Init(task);
                index++;
            }

            for (int j = index; j < UITaskItems.Length; j++)
            {
                UITaskItems[j].gameObject.SetActive(false);
            }
        }

        private void OnTaskUpdate(EventArguments args)
        {
            var taskManager = TaskManager.Instance;
            var taskList = taskManager.TaskData.Tasks;
            // If the target task or element has no slot, the target id is reset to -1 and the
            // method returns before refreshing any slot.
            if (taskManager.TargetTaskId != -1)
            {
                var targetTaskItem = GetTaskItem(taskManager.TargetTaskId);
                if (targetTaskItem == null)
                {
                    taskManager.TargetTaskId = -1;
                    return;
                }

                var targetElementItem = targetTaskItem.GetTaskElemntItem(taskManager.TargetElementId);
                if (targetElementItem == null)
                {
                    taskManager.TargetTaskId = -1;
                    return;
                }

                taskManager.TargetElementPos = targetElementItem.transform.position;
            }

            for (int i = 0; i < taskList.Count; i++)
            {
                var task = taskList[i];
                if (!task.IsRunning)
                {
                    continue;
                }

                // Slots are matched by TaskId, not list position, because UpdateTasks removes
                // finished tasks and the rest shift down.
                var uiTaskItem = GetTaskItem(task.TaskId);
                if (uiTaskItem != null)
                {
                    uiTaskItem.Refresh(taskList[i]);
                }
            }
        }

        private UITaskItem GetTaskItem(int taskId)
        {
            for (int i = 0; i < UITaskItems.Length; i++)
            {
                var item = UITaskItems[i];
                if (item.TaskId == taskId)
                {
                    return item;
                }
            }

            // An unknown id logs a warning and returns null; both callers check for null.
            Debug.LogWarning($"Failed to find task item {taskId}");
            return null;
        }
    }
}
