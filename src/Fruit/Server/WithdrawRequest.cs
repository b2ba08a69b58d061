/*
 * Serializable request body naming by sku_id the red-packet item to withdraw.
 */
using System;

namespace Fruit.Server
{
    [Serializable]
    public class WithdrawRequest
    {
        public int sku_id;
    }
}
