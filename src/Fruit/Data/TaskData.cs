/*
 * Serializable task progress: each TaskEntity holds elements that count toward a goal, and
 * TaskData keeps the task list plus the level in progress. An element is finished once finishCount
 * reaches count, and an entity once all its elements are. GetFirstNotFinishElement walks tasks and
 * elements in list order to find the next one.
 */
using System.Collections.Generic;
using FennoLix.Data;
using UnityEngine;

namespace Fruit.Data
{
    [System.Serializable]
    public class TaskEntity : ITaskEntity
    {
        [SerializeField]
        public int TaskId;
        [SerializeField]
        public int CharacterId;
        [SerializeField]
        public bool IsRunning;
        [SerializeField]
        public List<TaskElement> Elements = new List<TaskElement>();

        /// <summary>
        /// An entity with no elements counts as finished, since the loop never runs.
        /// </summary>
        public bool IsFinished
        {
            get
            {
                for (int i = 0; i < Elements.Count; i++)
                {
                    if (!Elements[i].IsFinished)
                        return false;
                }
                return true;
            }
        }
    }

    [System.Serializable]
    public class TaskElement
    {
        //类型, -1代表要过的关
        [SerializeField] 
        public int type;
        //任务总数
        [SerializeField] 
        public int count;
        //已完成
        [SerializeField] 
        public int finishCount;
        //剩余数量
        public int RemainCount => count - finishCount;

        /// <summary>
        /// Overshooting still counts as finished: count 3 with finishCount 5 gives RemainCount -2.
        /// </summary>
        public bool IsFinished => RemainCount <= 0;
    }

    [System.Serializable]
    public class TaskData : DataBase
    {
        public override string DataPath
        {
            get { return "TaskData"; }
        }

        [SerializeField]
        private List<TaskEntity> _tasks = new List<TaskEntity>();
        //进行中的关卡,为了兼容旧版本改的
        [SerializeField]
        private int _level;

        public int Level
        {
            get { return _level; }
            set { _level = value; }
        }

        public List<TaskEntity> Tasks
        {
            get { return _tasks; }
        }

        //返回未完成任务
        public TaskElement GetFirstNotFinishElement()
        {
            // Returns the first unfinished element across all tasks in order, or null when the
            // list is empty or every element is finished.
            for (int i = 0; i < _tasks.Count; i++)
            {
                List<TaskElement> list = _tasks[i].Elements;
                for (int j = 0; j < list.Count; j++)
                {
                    TaskElement element = list[j];
                    if (!element.IsFinished)
                        return element;
                }
            }
            return null;
        }
    }
}
