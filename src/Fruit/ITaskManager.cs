/*
 * Task lifecycle contract: set up tasks, refresh them, and react once all are done.
 */
namespace Fruit
{
    public interface ITaskManager
    {
        void InitTasks();
        void UpdateTasks();
        void OnTaskAllFinished();
    }
}
