/*
 * Mute toggle: ClickSoundButton flips SoundControl.IsMute, applies it, swaps the sprite and then
 * plays the UI sound. The sprite is also refreshed on each OnEnable to match the stored state.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoundButton : MonoBehaviour
{
    [SerializeField] private Image buttonImage;

    [SerializeField] private Sprite soundOnSprite;
    [SerializeField] private Sprite soundOffSprite;

    private void OnEnable()
    {
        SetButtonImage();
    }

    public void ClickSoundButton()
    {
        SoundControl.IsMute = !SoundControl.IsMute;

        SoundControl.Mute(SoundControl.IsMute);

        SetButtonImage();

        SoundControl.PlaySound(E_SoundType.UIReaction);
    }

    public void SetButtonImage()
    {
        if(SoundControl.IsMute)
            buttonImage.sprite = soundOffSprite;
        else
            buttonImage.sprite = soundOnSprite;
    }
}
