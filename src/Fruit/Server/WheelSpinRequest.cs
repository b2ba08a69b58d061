/*
 * Serializable request body with an integer spin_type code for a wheel spin.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class WheelSpinRequest
    {
        public int spin_type;
    }
}
