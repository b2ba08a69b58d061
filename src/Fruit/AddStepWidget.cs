/*
 * The "+N" label beside the step counter: shown for a while when steps were added, hidden otherwise.
 */
using TMPro;
using UnityEngine;

namespace Fruit
{
    public class AddStepWidget : MonoBehaviour
    {
        public TMP_Text TxtAddStep;
        public float ShowTime = 1.5f;

        private float _remain;

        public void Init(int addedStep)
        {
            _remain = ShowTime;
            if (addedStep > 0) TxtAddStep.text = "+" + addedStep;
            gameObject.SetActive(addedStep > 0);
        }

        void Update()
        {
            _remain -= Time.deltaTime;
            if (_remain <= 0) gameObject.SetActive(false);
        }
    }
}
