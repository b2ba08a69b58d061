/*
 * Spawns short-lived visual effects under a shared scene parent. Each of its four prefabs is
 * requested through Peach.LoadAsync on first use and cached in a field, and later calls
 * instantiate straight from that cache. Small, large and rotating effects are tracked in lists,
 * and a delayed callback hands each one back to RemoveList, which destroys it through GameMessage.
 * Bomb effects skip the lists and are destroyed directly after two seconds.
 */
using FennoLix;
using Singleton;
using System.Collections.Generic;
using UnityEngine;

namespace Game.Fruits
{
    public class EffMessage : CSharpSingleton<EffMessage>
    {
        private const string LittleBoom = "Main/Prefab/LittleBoom";
        private const string MAXboom = "Main/Prefab/MAXboom";
        private const string Boom = "Main/Prefab/Boom";
        private const string xuanzhuanPath = "Main/Prefab/xuanzhuan";
        /// <summary>
        /// 消除光
        /// </summary>
        private GameObject _LittleBoomGame;
        private GameObject _MAXboomGame;
        /// <summary>
        /// BOOM
        /// </summary>
        private GameObject _boomGame;
        /// <summary>
        /// 旋转闪烁特效
        /// </summary>
        private GameObject _xuanzhuan;
        /// <summary>
        /// 小消除
        /// </summary>
        private List<GameObject> LittleBoomList = new List<GameObject>();
        /// <summary>
        /// 大消除
        /// </summary>
        private List<GameObject> MaxBoomGameList = new List<GameObject>();
        /// <summary>
        /// 爆炸点特效
        /// </summary>
        private List<GameObject> xuanzhuanGameList = new List<GameObject>();
        /// <summary>
        /// 消除光
        /// </summary>
        private GameObject LittleBoomGame { get { return _LittleBoomGame; } set { _LittleBoomGame = value; } }
        public GameObject MAXboomGame { get { return _MAXboomGame; } set { _MAXboomGame = value; } }
        /// <summary>
        /// BOOM
        /// </summary>
        public GameObject BoomGame { get { return _boomGame; } set { _boomGame = value; } }

        /// <summary>
        /// 旋转闪烁特效
        /// </summary>
        private GameObject xuanzhuan { get { return _xuanzhuan; } set { _xuanzhuan = value; } }

        /// <summary>
        /// Cached lookup of the effects parent. Unity's null check on a destroyed object lets a
        /// missing parent be searched for again on the next access.
        /// </summary>
        private GameObject _effPanrt;
        public GameObject EffPanrt
        {
            get
            {
                if (_effPanrt == null)
                    _effPanrt = GameObject.Find("Game/EffPanrt");
                return _effPanrt;
            }
        }
        /// <summary>
        /// Replaces the small and large lists with empty ones and leaves the rotating-effect list
        /// as it is.
        /// </summary>
        public void Init()
        {
            LittleBoomList = new List<GameObject>();
            MaxBoomGameList = new List<GameObject>();
        }
        /// <summary>
        /// 创建特效
        /// </summary>
        /// <param name="pos">创建位置</param>
        /// <param name="prefabGame">预制体对象</param>
        /// <param name="gameList">对象池</param>
        private void CreatEff(Vector3 pos, GameObject prefabGame, List<GameObject> gameList)
        {
            // Instantiates the prefab under EffPanrt, records the copy in the given list, and
            // schedules RemoveList after two seconds so the list entry and the object are cleared
            // together.
            GameObject game = GameObject.Instantiate(prefabGame, EffPanrt.transform);
            game.transform.localPosition = pos;
            gameList.Add(game);
            Peach.Delay(2f, () =>
            {
                RemoveList(game);
            });
        }
        /// <summary>
        /// Works like the list overload but always uses the cached xuanzhuan prefab, the
        /// rotating-effect list and a one-second lifetime, so xuanzhuan must already be loaded.
        /// </summary>
        private void CreatEff(Vector3 pos)
        {
            GameObject game = GameObject.Instantiate(xuanzhuan, EffPanrt.transform);
            game.transform.localPosition = pos;
            xuanzhuanGameList.Add(game);
            Peach.Delay(1f, () =>
            {
                RemoveList(game);
            });
        }
        /// <summary>
        /// 显示消除特效
        /// </summary>
        public void InstansEff(Vector3 pos, bool IsBomb = true)
        {
            // IsBomb picks the large effect and false picks the small one. Because the default is
            // true, callers that omit the argument get the large effect.
            if (IsBomb)
            {
                if (MAXboomGame == null)
                {
                    Peach.LoadAsync<GameObject>(MAXboom, (GameObject go) =>
                    {
                        MAXboomGame = go;
                        CreatEff(pos, MAXboomGame, MaxBoomGameList);
                    }
                    );
                    // Returning here means the effect is created only once, inside the load
                    // callback, after the prefab field has been set.
                    return;
                }
                CreatEff(pos, MAXboomGame, MaxBoomGameList);
                return;
            }
            if (LittleBoomGame == null)
            {
                Peach.LoadAsync<GameObject>(LittleBoom, (GameObject go) =>
                {
                    LittleBoomGame = go;
                    CreatEff(pos, LittleBoomGame, LittleBoomList);
                }
                );
                return;
            }
            CreatEff(pos, LittleBoomGame, LittleBoomList);
        }
        /// <summary>
        /// 创建Boom
        /// </summary>
        private void Bom(Vector3 pos, GameObject prefabGame)
        {
            // Unlike CreatEff, this instance is never listed, so RemoveList never sees it. It is
            // destroyed two seconds later through GameMessage.
            GameObject game = GameObject.Instantiate(prefabGame, EffPanrt.transform);
            game.transform.localPosition = pos;
            Peach.Delay(2, () =>
            {
                MonoSingleton<GameMessage>.Instance.DestroyGame(game);
            });
        }
        /// <summary>
        /// 创建炸弹动画
        /// </summary>
        public void CreatBomEff(Vector3 pos)
        {
            // On the first call the Boom prefab is loaded and cached, and the effect is spawned
            // from the callback. Later calls spawn at once.
            if (BoomGame == null)
            {
                Peach.LoadAsync<GameObject>(Boom, (GameObject go) =>
                {
                    BoomGame = go;
                    Bom(pos, BoomGame);
                }
                );
                return;
            }
            Bom(pos, BoomGame);
        }
        /// <summary>
        /// 移除
        /// </summary>
        public void RemoveList(GameObject go)
        {
            // Checks every list rather than stopping at the first match. An object found in none
            // of them is left alone.
            if (LittleBoomList.Contains(go))
            {
                LittleBoomList.Remove(go);
                MonoSingleton<GameMessage>.Instance.DestroyGame(go);
            }
            if (MaxBoomGameList.Contains(go))
            {
                MaxBoomGameList.Remove(go);
                MonoSingleton<GameMessage>.Instance.DestroyGame(go);
            }
            if (xuanzhuanGameList.Contains(go))
            {
                xuanzhuanGameList.Remove(go);
                MonoSingleton<GameMessage>.Instance.DestroyGame(go);
            }
        }

        /// <summary>
        /// bom点消除特效
        /// </summary>
        public void InstansBomAni(Vector3 pos)
        {
            // Loads and caches the rotating prefab on the first call, then spawns a one-second
            // effect at pos.
            if (xuanzhuan == null)
            {
                Peach.LoadAsync<GameObject>(xuanzhuanPath, (GameObject go) =>
                {
                    xuanzhuan = go;
                    CreatEff(pos);
                }
                );
                return;
            }
            CreatEff(pos);
        }
    }
}
