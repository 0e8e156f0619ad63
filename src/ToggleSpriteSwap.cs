/*
 * Two-state button that shows onSprite while on and offSprite while off on its Image.
 * Initialize sets the state; UpdateValue redraws the sprite, flipping the state first when asked
 * to (so a changed onSprite shows at once with UpdateValue(false)). FakeClick goes through the
 * click path: it flips the state and sends clickMessage to clickReceiver, as a press would.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour
{
    public Image image;
    public Sprite onSprite;
    public Sprite offSprite;
    public GameObject clickReceiver;
    public string clickMessage = string.Empty;

    [SerializeField]
    private bool isOn = true;

    public bool IsOn
    {
        get { return isOn; }
    }

    public void Initialize(bool isOn)
    {
        this.isOn = isOn;
        UpdateValue(false);
    }

    public void UpdateValue(bool toggle)
    {
        if (toggle)
        {
            isOn = !isOn;
        }
        if (null == image)
        {
            image = GetComponent<Image>();
        }
        if (image)
        {
            image.sprite = isOn ? onSprite : offSprite;
        }
    }

    public void FakeClick()
    {
        UpdateValue(true);
        if (clickReceiver && !string.IsNullOrEmpty(clickMessage))
        {
            clickReceiver.SendMessage(clickMessage, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Awake()
    {
        UpdateValue(false);
    }
}
