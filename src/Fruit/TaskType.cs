/*
 * Ids of the Task config entries that hold fixed rewards.
 */
namespace Fruit
{
    public enum TaskType
    {
        FreeLevel = 1,
        JinTai = 2,
    }
}
