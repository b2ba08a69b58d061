/*
 * Holds call arguments and returns each by position, converted to the requested type or falling
 * back to that type's default.
 */
using System;

namespace FennoLix
{
    public class Arguments
    {
        internal object[] args;

        public T Get<T>(Int32 argIndex)
        {
            T ret = default(T);
            // An index past the end, or no array at all, skips conversion and returns default(T).
            if (args != null && args.Length > argIndex)
            {
                try
                {
                    Type type = typeof(T);
                    // Value types are converted, so a boxed Int64 of 5 read as Int32 yields 5;
                    // reference types are only cast, and any failure is logged and yields the
                    // default.
                    if (type.IsSubclassOf(typeof(ValueType)))
                    {
                        if (type.IsSubclassOf(typeof(Enum)))
                        {
                            ret = (T)Enum.ToObject(type, args[argIndex]);
                        }
                        else
                        {
                            ret = (T)Convert.ChangeType(args[argIndex], type);
                        }
                    }
                    else
                    {
                        ret = (T)args[argIndex];
                    }
                }
                catch (Exception e)
                {
                    PDebug.LogWarning($"Conver Error:{e}");
                }
            }
            return ret;
        }

        public Int32 Count => args?.Length ?? 0;

        public Arguments()
        {
        }

        public Arguments(Object[] objects)
        {
            args = objects;
        }
    }
}
