/*
 * Holds shared fruit-game settings as a singleton: a sprite-name key for each fruit type number, a
 * red-fruit chance that callers set, a bomb chance read from config, and layout numbers.
 */
using FennoLix;
using Singleton;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fruits
{
    public class DateMessage : CSharpSingleton<DateMessage>
    {
        private int _RedProbability;
        public int RedProbability
        {
            get
            {
                return _RedProbability;
            }
            set
            {
                _RedProbability = value;
            }
        }
        public int BombProbability
        {
            get
            {
                // Reads Reward of config entry index 2 on every access and scales it to a whole
                // percent, truncating: a Reward of 0.257 gives 25.
                return (int)(Peach.GetCfg<Game.Cfg.Task>().GetEntryByIndex(2).Reward * 100);
            }
        }
        public const int FirstMAX = 10;

        public const string Berries = "sg_cm";
        public const string BlueBerries = "sg_lm";
        public const string Lemon = "sg_nm";
        public const string Watermelon = "sg_xg";
        public const string Grape = "sg_pt";
        public const string HoneyPeach = "sg_tz";
        public const string Red = "sg_hb";
        public const string Bomb = "sg_zd";

        /// <summary>
        /// Keys are 0 to 5, then FirstMAX (10) and 11, so numbers 6 to 9 have no entry.
        /// </summary>
        private static Dictionary<int, string> FruitSpriteNamesDict = new Dictionary<int, string>()
        {
            { 0,Berries },
            { 1,BlueBerries },
            { 2,Lemon },
            { 3,Watermelon },
            { 4,Grape },
            { 5,HoneyPeach },
            { FirstMAX,Red },
            { 11,Bomb },
        };

        /// <summary>
        /// Indexes the dictionary directly, so a type number with no key throws
        /// KeyNotFoundException instead of returning null.
        /// </summary>
        public static string GetFruitSpriteName(int type)
        {
            return FruitSpriteNamesDict[type];
        }
        public float BombBange = 2;
        public float lineDistance = 1.2f;
        public int Width = 720;
        public int Height = 1280;
        public int FruitsCount = 4;
    }
}
