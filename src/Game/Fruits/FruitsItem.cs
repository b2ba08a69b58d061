/*
 * Drives one fruit object on the board. SetFruitsItem assigns its type, sprite and bubble, and it
 * must run before the emission flag is read or set because it caches the material. Tips, a pulse
 * animation and the glow flag change how the fruit looks. Death removes it from GameMessage and
 * plays the small clear effect, and for red or bomb fruits it also starts the popup or the area
 * blast.
 */
using DG.Tweening;
using Fruit;
using FennoLix;
using Singleton;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;

namespace Game.Fruits
{
    public class FruitsItem : MonoBehaviour
    {
        public SpriteRenderer m_SpriteRender;
        public Transform tipTrs;
        public GameObject BrgitGame;
        public SpriteRenderer qipao;
        private Material material;
        private FruitType _fruitType;
        public FruitType mFruitType { get { return _fruitType; } }

        public Vector3 pos { get { return transform.position; } }
        public Vector3 localPos { get { return transform.localPosition; } }

        /// <summary>
        /// True when the material's _IsEmission int is 1, which BrgitShow sets. The material stays
        /// null until SetFruitsItem runs.
        /// </summary>
        public bool getIsClean { get { return material.GetInt("_IsEmission") == 1; } }

        public float getMagnitude { get { return GetComponent<Rigidbody2D>().velocity.magnitude; } }
        /// <summary>
        /// 计算距离
        /// </summary>
        public float GetDistans(Vector3 vector3)
        {
            return Vector3.Distance(pos, vector3);
        }
        private void Start()
        {
            // Picks a random offset of up to 0.1 on each axis and moves the sprite child there and
            // back forever, 1.5 seconds each way, so the fruits drift out of step with each other.
            float x = Random.Range(-0.1f, 0.1f);
            float y = Random.Range(-0.1f, 0.1f);
            m_SpriteRender.transform.DOLocalMove(new Vector3(x, y, 0), 1.5f, false).SetLoops(-1, LoopType.Yoyo);
        }
        /// <summary>
        /// 设置每个水果的类型
        /// </summary>
        public void SetFruitsItem(FruitType type)
        {
            _fruitType = type;
            // Unity's Renderer.material returns this renderer's own material instance, so emission
            // changes affect only this fruit.
            material = m_SpriteRender.material;
            Peach.LoadAsync<SpriteAtlas>(Consts.MAIN_ATLAS_PATH, delegate (SpriteAtlas go)
            {
                // The type's number is used as the dictionary key, so the enum values must match
                // DateMessage's keys or the lookup throws.
                m_SpriteRender.sprite = go.GetSprite(DateMessage.GetFruitSpriteName((int)type));
                BrgitGame.GetComponent<SpriteRenderer>().sprite = go.GetSprite(DateMessage.GetFruitSpriteName((int)type));
                qipao.gameObject.SetActive(false);
                // Type numbers at or above FirstMAX (10) show the qipao sprite, and lower ones
                // keep it hidden.
                if ((int)type >= DateMessage.FirstMAX)
                {
                    qipao.gameObject.SetActive(true);
                }
                if (type == FruitType.Bomb)
                {
                    EffMessage.Instance.CreatBomEff(pos);
                }
            }
            );
        }
        /// <summary>
        /// 提示水果
        /// </summary>
        public void TipShow(bool IsShow)
        {
            // The pulse plays only when the tip is shown. Hiding just turns the tip off.
            if (IsShow)
            {
                PlayDoScale();
            }
            tipTrs.gameObject.SetActive(IsShow);
        }

        /// <summary>
        /// 被消除
        /// </summary>
        public void Death()
        {
            // Unity's Destroy takes effect at the end of the frame, so pos and localPos below
            // still read this object's transform.
            Destroy(gameObject);
            MonoSingleton<GameMessage>.Instance.Remove(this);
            EffMessage.Instance.InstansEff(localPos, false);

            if (mFruitType == FruitType.Red)
            {
                RedDestroy();
            }
            if (mFruitType == FruitType.Bomb)
            {
                BombDestroy();
            }
        }
        /// <summary>
        /// 播放动画
        /// </summary>
        public void PlayDoScale()
        {
            // Plays three 0.15-second OutBack pops to 1.3, 1.2 and 1.1, snapping back to scale 1
            // before each next one, about 0.45 seconds in all.
            m_SpriteRender.transform.DOScale(new Vector3(1.3f, 1.3f, 1.3f), 0.15f).SetEase(Ease.OutBack).OnComplete(delegate () {
                m_SpriteRender.transform.localScale = Vector3.one;
                m_SpriteRender.transform.DOScale(new Vector3(1.2f, 1.2f, 1.2f), 0.15f).SetEase(Ease.OutBack).OnComplete(delegate ()
                {
                    m_SpriteRender.transform.localScale = Vector3.one;
                    m_SpriteRender.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.15f).SetEase(Ease.OutBack).OnComplete(delegate ()
                    {
                        m_SpriteRender.transform.localScale = Vector3.one;
                    });
                });
            });
        }
        /// <summary>
        /// BombDestroy
        /// </summary>
        private void BombDestroy()
        {
            MonoSingleton<GameMessage>.Instance.BombRange(pos);
            m_SpriteRender.transform.DOScale(new Vector3(1.1f, 1.1f, 1.1f), 0.15f).SetEase(Ease.OutBack).OnComplete(delegate () {
                m_SpriteRender.transform.localScale = Vector3.one;
            });
        }
        /// <summary>
        /// Turns clicking off on GameMessage. After 0.2 seconds it opens the popup with the
        /// Congratulation type, unless a page at that path is already found.
        /// </summary>
        private void RedDestroy()
        {
            MonoSingleton<GameMessage>.Instance.IsClick = false;
            FennoLix.Peach.Delay(0.2f, () =>
            {
                if (Peach.FindPage("PopUp/Prefabs/UIPopup2") == null)
                {
                    var data = new Fruit.PopupOpenType
                    {
                        popup = PopupType.Congratulation
                    };
                    Peach.OpenPageAsyncForget("PopUp/Prefabs/UIPopup2", data);
                }
            });
        }

        public void BrgitShow(bool IsShow)
        {
            if (IsShow)
                material.SetInt("_IsEmission", 1);
            else
                material.SetInt("_IsEmission", 0);
        }
    }
}
