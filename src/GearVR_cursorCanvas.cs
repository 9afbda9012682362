/*
 * Refreshes a cursor HUD for the ship's current gun: a slider for Gatling ammo, or an icon plus a
 * two-digit sprite counter for rockets and the special weapon. UpdateCursorMenu reads all its
 * state from shootController and its gameControll, and changes nothing when isShooter is false.
 * The counter shows how many shots the scrap can buy, through IconForText, which picks sprites
 * from numbers indexed by digit 0 to 9.
 */
using UnityEngine;
using UnityEngine.UI;


public class GearVR_cursorCanvas : MonoBehaviour
{

    public AvoidShootController shootController;
    public Slider ammoGutling;
    public Image firstDigitImage;
    public Image secondDigitImage;
    public Image icon;
    
    public Sprite[] numbers;
    public Sprite rocketIconSprite;
    public Sprite plasmaIconSprite;
   
	
	
	public void UpdateCursorMenu() 
	{
		if (shootController.isShooter) 
		{
			switch (shootController.curGun) 
			{				
				case GunType.Gatlings:
					firstDigitImage.enabled = false;
					secondDigitImage.enabled = false;
					icon.enabled = false;
					ammoGutling.gameObject.SetActive (true);
					// The slider shows the holder's share of its maximum, scaled to the slider
					// range and floored. The float cast keeps the division fractional. For
					// example, 37 of 50 with maxValue 10 gives 7.4, shown as 7.
					float fillValue = Mathf.FloorToInt( (float)shootController.gameControll.gatlingHolder / shootController.gameControll.gatlingHolderMax * ammoGutling.maxValue);
					ammoGutling.value = fillValue;
					
					for(int i =0; i< shootController.plasmaLoadingObj.Length;i++)
					{
						shootController.plasmaLoadingObj[i].SetActive(false);
					}
					break;
				case GunType.Rockets:
					ammoGutling.gameObject.SetActive (false);
					icon.enabled = true;
					icon.sprite = rocketIconSprite;
					// Integer division gives the number of whole rockets the scrap can pay for.
					// For example, 250 scrap at a cost of 30 shows 8.
					IconForText(shootController.gameControll.ScrapAmount/shootController.gameControll.weapon_2_Cost);
					for(int i =0; i< shootController.plasmaLoadingObj.Length;i++)
					{
						shootController.plasmaLoadingObj[i].SetActive(false);
					}
					break;
				case GunType.Special:
					ammoGutling.gameObject.SetActive (false);
					icon.enabled = true;
					icon.sprite = plasmaIconSprite;
					IconForText(shootController.gameControll.ScrapAmount/shootController.gameControll.weapon_3_Cost);
					for(int i =0; i< shootController.plasmaLoadingObj.Length;i++)
					{
						// Only the special weapon leaves the plasma loading objects on, and only
						// while PlasmaShooting is set.
						shootController.plasmaLoadingObj[i].SetActive(shootController.PlasmaShooting);
					}
					break;
			}
		}
    }

    /// <summary>
    /// Caps amount at 99. Values of 10 and above use both digit images, so 47 becomes numbers[4]
    /// and numbers[7]. Smaller values use only the first image.
    /// </summary>
    private void IconForText(int amount)
    {
        if (amount>99)
        {
            amount = 99;
        }
        // Dividing by 10f makes this test the same as amount >= 10.
        if (amount/10f>=1)
        {
            int firstDigit = Mathf.FloorToInt(amount / 10);
            int secondDigit = amount % 10;
            firstDigitImage.enabled = true;
            secondDigitImage.enabled = true;
            firstDigitImage.sprite = numbers[firstDigit];
            secondDigitImage.sprite = numbers[secondDigit];

        }
        else
        {
            // Below 10 only the first digit is shown; the second image is hidden with no sprite.
            if (secondDigitImage!=null)
            {
                secondDigitImage.sprite = null;
                secondDigitImage.enabled = false;
            }
            firstDigitImage.sprite = numbers[amount];
            firstDigitImage.enabled = true;
        }
    }
}
