/*
 * Lets a task report completion; TaskEntity implements it by checking every element.
 */
namespace Fruit
{
    public interface ITaskEntity
    {
        bool IsFinished { get; }
    }
}
