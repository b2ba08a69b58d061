/*
 * The arguments an event was published with, read by position like Arguments.
 */
namespace FennoLix.Event
{
    public class EventArguments : Arguments
    {
        public EventArguments(object[] args) : base(args)
        {
        }
    }
}
