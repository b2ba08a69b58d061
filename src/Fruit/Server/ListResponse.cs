/*
 * Serializable red-packet list response: an array of items, each with sku id, title, amount text,
 * unlock level, progress, withdrawal countdown and status code.
 */
using System;

namespace Fruit.Server
{
    /// <summary>
    /// 红包商品模型
    /// </summary>
    [Serializable]
    public class RedPacketItem
    {
        /// <summary>
        /// 商品 ID
        /// </summary>
        public int sku_id;
        
        /// <summary>
        /// 标题
        /// </summary>
        public string title;
        
        /// <summary>
        /// 红包金额文本
        /// </summary>
        public string amount_text;
        
        /// <summary>
        /// 解锁关卡
        /// </summary>
        public int unlock_level;
        
        /// <summary>
        /// 红包进度 % 号前数字保留两位小数
        /// </summary>
        public float current_progress;
        
        /// <summary>
        /// 红包提现倒计时 服务器返回时已经算过倒计时，前端直接显示 若时间小于等于零，则不显示倒计时
        /// </summary>
        public int withdraw_count_down;
        
        /// <summary>
        /// 1 - 已解锁 2 - 未解锁 3 - 提现中 4 - 待审核 5 - 已完成
        /// </summary>
        public int status;
    }
    
    /// <summary>
    /// 红包列表响应
    /// </summary>
    [Serializable]
    public class ListResponse
    {
        /// <summary>
        /// Each entry's sku_id has the same name and type as the single field WithdrawRequest
        /// sends, so a listed item can be named in a withdrawal call.
        /// </summary>
        public RedPacketItem[] items;
    }
}
