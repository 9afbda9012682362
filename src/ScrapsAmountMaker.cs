using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a 0..99 number with digit sprites, as the cursor's ammo readout does; numbers must hold
/// ten sprites indexed by digit.
/// </summary>
public class ScrapsAmountMaker : MonoBehaviour
{
    public Image firstDigitImage;
    public Image secondDigitImage;
    public Sprite[] numbers;

    /// <summary>
    /// Two digits from 10 on, one digit below (the second image is hidden); values above 99 show
    /// 99 and negative values show 0.
    /// </summary>
    public void SetCorrectNumber(int amount)
    {
        amount = Mathf.Clamp(amount, 0, 99);
        if (amount >= 10)
        {
            firstDigitImage.sprite = numbers[amount / 10];
            secondDigitImage.sprite = numbers[amount % 10];
            firstDigitImage.enabled = true;
            secondDigitImage.enabled = true;
        }
        else
        {
            firstDigitImage.sprite = numbers[amount];
            firstDigitImage.enabled = true;
            if (secondDigitImage != null)
            {
                secondDigitImage.enabled = false;
            }
        }
    }
}
