/*
 * Fills one wheel slot: it sets the icon sprite and label, then resizes the image to the sprite's
 * native size.
 */
using System;
using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Random = System.Random;

namespace Fruit
{
    public class WheelItem : MonoBehaviour
    {
        public Image imgIcon;
        public TextMeshProUGUI txt;

          public void UpdateWheelItem(Sprite icon, String text) 
          {
              imgIcon.sprite = icon;
              txt.text = text;
              imgIcon.SetNativeSize();
          }
    }
}
