/*
 * Owns the per-level fruit-collection tasks. Init loads the saved TaskData and subscribes to
 * fruit-clear events. InitTasks builds a random task set only when the saved level differs from
 * the player's level. Each fruit clear runs UpdateTasks, which credits fruit to running tasks,
 * removes finished ones, promotes waiting tasks and queues them in NewTasks, and passes the level
 * when none remain. TaskData is saved after every change, and UITask reads the target ids set
 * during an update.
 */
using DG.Tweening;
using FennoLix;
using FennoLix.Event;
using Singleton;
using System;
using System.Collections.Generic;
using Fruit.Data;
using UnityEngine;
using Game.Cfg;
using Game.Fruits;
using UnityEngine.U2D;

namespace Fruit
{
    public class TaskManager : CSharpSingleton<TaskManager>, ITaskManager
    {
        /// <summary>
        /// At most three tasks run at once. CreateTask starts tasks 1 to 3, and UpdateTasks
        /// promotes one waiting task for each task it removes.
        /// </summary>
        public const int max_running_task_count = 3;

        TaskData _taskData;

        FruitClearArgs _fruitClearArgs;
        /// <summary>
        /// Holds tasks promoted from waiting to running during UpdateTasks. It is cleared whenever
        /// a new level's tasks are built.
        /// </summary>
        public Queue<TaskEntity> NewTasks = new Queue<TaskEntity>();

        /// <summary>
        /// 引导目标任务id
        /// </summary>
        public int TargetTaskId;
        /// <summary>
        /// 引导目标任务的要素id
        /// </summary>
        public int TargetElementId;
        public Vector3 TargetElementPos;//目标元素所在的位置
        public TaskData TaskData => _taskData;

        public void Init()
        {
            _taskData = Peach.LoadData<TaskData>();
            Peach.RegisterEvent(Consts.event_fruit_clear, OnFruitClear);

        }


        /// <summary>
        /// 开始关卡
        /// </summary>
        public void StartLevel()
        {
            InitTasks();
        }



        /// <summary>
        /// 初始化任务
        /// </summary>
        public void InitTasks()
        {
            int levelId = PlayerDataManager.Instance.UserInfo.level;


            Debug.Log($"TaskManager old level :{_taskData.Level} curLevel {levelId} ");
            // Equal levels mean the saved tasks still belong to this level, so they are resumed,
            // not rebuilt. After all tasks finish, UpdateTasks sets Level to 0, which forces a
            // rebuild.
            if (_taskData.Level == levelId)
            {
                // 两次关卡ID一致，表示玩家没有离开过游戏，当前任务已经初始化
                return;
            }

            // Level ids start at 1 while config entries are indexed from 0, so level 1 reads entry
            // 0.
            var levelEntry = Peach.GetCfg<Level>().GetEntryByIndex(levelId - 1);
            // 记录任务信息
            _taskData.Level = levelId;
            _taskData.Tasks.Clear();
            _taskData.Tasks.AddRange(CreateTask(levelEntry));
            _taskData.Save();

            NewTasks.Clear();//清空  每次关卡进入都清掉
            TargetTaskId = -1;
        }

        private List<TaskEntity> CreateTask(LevelEntry config)
        {
            var list = new List<TaskEntity>();
            // Character ids 1 to max_character_count are drawn without replacement, so each task
            // in a level gets a distinct character. This needs People to be no larger than that
            // maximum.
            var randomChId = new List<int>();

            //随机角色
            for (int i = 1; i <= Consts.max_character_count; i++)
            {
                randomChId.Add(i);
            }

            for (int i = 0; i < config.People; i++)
            {
                TaskEntity taskEntity = new TaskEntity();

                int taskId = i + 1;

                taskEntity.TaskId = taskId;
                int randomId = randomChId[UnityEngine.Random.Range(0, randomChId.Count)];
                randomChId.Remove(randomId);
                taskEntity.CharacterId = randomId;
                taskEntity.IsRunning = taskId <= max_running_task_count;

                list.Add(taskEntity);
            }

            //随机水果总数
            var randomTypeList = new List<int>();
            // Each task has max_task_element_count cells. The type list is padded with random
            // picks from config.Type, then every configured type is appended once. For example,
            // with People = 2, two cells per task and Type = {3, 5}, two random picks are followed
            // by 3 and 5.
            int allCellCount = config.People * Consts.max_task_element_count;//玩家角色每次最多拥有的水果数

            for (int i = config.Type.Length; i < allCellCount; i++)
            {
                int index = UnityEngine.Random.Range(0, config.Type.Length);
                randomTypeList.Add(config.Type[index]);
            }

            randomTypeList.AddRange(config.Type);

            var residueNum = config.Number;
            for (int i = 0; i < allCellCount; i++)
            {
                int count;
                if (i == randomTypeList.Count - 1) //判断是否为最后一个随机出的水果类型
                {
                    count = residueNum; //如果是最后一个 那么该分配数量即为关卡总数量
                }
                else
                {
                    // Each earlier cell takes 1 up to just under half of what remains, because
                    // integer Random.Range excludes its upper bound. The last cell takes the whole
                    // remainder, so counts sum to config.Number. E.g. with Number 40 and four
                    // cells: the first cell picks 10 (range 1-19), the second 6 (range 1-14), the
                    // third 4 (range 1-11), and the last gets 20.
                    count = UnityEngine.Random.Range(1, residueNum / 2); //如果不是最后一个水果，那么就进行随机分配
                    residueNum -= count; //每次随机后，从总数中减去该类型的数量
                }

                // Cell i goes to task i / max_task_element_count, so consecutive cells fill one
                // task before the next.
                list[i / Consts.max_task_element_count].Elements.Add(new TaskElement() { type = randomTypeList[i], count = count, finishCount = 0 });
            }

            foreach (TaskEntity entity in list)
            {
                var elements = entity.Elements;
                // When a task's first two cells drew the same fruit type, they are merged into one
                // element with the summed count.
                if (elements[0].type == elements[1].type)
                {
                    elements[0].count += elements[1].count;
                    entity.Elements.Remove(elements[1]);
                }
            }

            return list;
        }

        private void OnFruitClear(EventArguments args)
        {
            _fruitClearArgs = args.Get<FruitClearArgs>(0);
            UpdateTasks();
        }

        public void UpdateTasks()
        {
            var taskList = _taskData.Tasks;
            if (taskList.Count == 0)
            {
                return;
            }

            TargetTaskId = -1;
            TargetElementId = -1;

            // Uses the clear stored by OnFruitClear, so a direct call acts on the last clear
            // received.
            int type = _fruitClearArgs.type;
            int count = _fruitClearArgs.count;
            bool isBomb = _fruitClearArgs.isBomb;


            for (int i = 0; i < taskList.Count; i++)
            {
                var task = taskList[i];
                if (!task.IsRunning)
                {
                    continue;
                }

                foreach (var element in task.Elements)
                {
                    if (element.type != type || element.IsFinished)
                    {
                        continue;
                    }

                    // 取本次匹配到的数量
                    var realRemainValue = element.count - element.finishCount;
                    // Credit is capped at the element's remaining amount, and the rest carries on
                    // to later matching elements in list order. E.g. clearing 5 when task 1 needs
                    // 3 and task 2 needs 4 finishes task 1's element and leaves task 2 needing 2.
                    var realClearValue = count >= realRemainValue ? realRemainValue : count;
                    element.finishCount += realClearValue;

                    // 减去本次匹配数量
                    count -= realClearValue;


                    // Only the first task and fruit type credited in this clear become the target.
                    // UITask turns that target into a screen position.
                    if (TargetTaskId == -1) //触发清除的任务 role
                    {
                        TargetTaskId = task.TaskId;
                    }

                    if (TargetElementId == -1) //触发清除的果
                    {
                        TargetElementId = element.type;
                    }

                    if (count == 0)
                    {
                        break;
                    }
                }
            }

            // Published before finished tasks are removed, so listeners refreshing now still see
            // the just-finished tasks in the list.
            Peach.PublishEvent(Consts.event_task_update);

            // 去掉完成的任务
            var finishCount = 0;
            // Iterates backwards so removing an item does not skip the one after it.
            for (int i = taskList.Count - 1; i >= 0; i--)
            {
                var task = taskList[i];
                if (task.IsFinished)
                {
                    taskList.Remove(task);
                    finishCount++;
                }
            }

            foreach (var task in taskList)
            {
                // Each removed task frees one slot, and the first waiting tasks in list order fill
                // those slots.
                if (!task.IsRunning && finishCount > 0)
                {
                    finishCount--;
                    task.IsRunning = true;
                    // 添加新加入的任务队列
                    NewTasks.Enqueue(task);
                }
            }

            if (taskList.Count == 0)
            {
                // Level 0 never matches a real level id, so the next InitTasks builds fresh tasks.
                _taskData.Level = 0;
                OnTaskAllFinished(); //全部完成  直接过关
            }

            _taskData.Save();

            // SetMain is skipped when nothing was credited or when the clear came from a bomb.
            if (TargetTaskId != -1 && !isBomb)
            {
                GameMessage.Instance.SetMain(type); //只要有没满足的就去调
            }
        }

        public void OnTaskAllFinished()
        {
            PassLevel();
        }

        private async void PassLevel()
        {
            // 当前关卡
            var oldlevel = PlayerDataManager.Instance.UserInfo.level;
            var newLevel = oldlevel + 1;
            var levelCount = Peach.GetCfg<Level>().GetEntryCount();
            // Clamped to the config entry count, so finishing the last level keeps the player on
            // it.
            newLevel = Math.Min(newLevel, levelCount);
            // The event is named after the level just finished. The local level is updated and
            // announced before the server call is awaited.
            Peach.SdkMgr.LogEvent($"cus_level_{oldlevel}", EventKeys.Uid, FennoLix.SdkBridge.EventPlatform.All);

            PlayerDataManager.Instance.UpdateLevel(newLevel);
            Peach.PublishEvent(Consts.event_pass_level);

            await Server.ServerManager.PassLevel(newLevel);
        }


    }

}
