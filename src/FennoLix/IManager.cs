/*
 * Contract for managers that are set up through a single Initialize call.
 */
namespace FennoLix
{
    public interface IManager
    {
        void Initialize();
    }
}
