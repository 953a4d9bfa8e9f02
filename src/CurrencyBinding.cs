/*
 * Displays the amount of one currency in a label, with a coin or diamond icon chosen once in
 * Awake. It listens for CurrencyChangeEvent only while enabled, ignores events for other
 * currencies, and refreshes on enable so the label is current after being hidden.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyBinding : MonoBehaviour
{

    [UniName("货币类型")]
    public ItemType type = ItemType.COIN;
    [UniName("图标对象")]
    public Image currencyIcon;
    [UniName("文本对象")]
    public Text currencyLabel;
    [UniName("金币图标")]
    public Sprite coinSprite;
    [UniName("钻石图标")]
    public Sprite diamondSprite;

    void Awake()
    {
        if (currencyIcon != null && coinSprite != null && diamondSprite != null)
        {
            // The icon is set only when all three references are assigned; any type other than
            // COIN gets the diamond sprite.
            currencyIcon.sprite = type == ItemType.COIN ? coinSprite : diamondSprite;
        }
    }

    void OnEnable()
    {
        EventDispatcher.AddEventListener(CurrencyChangeEvent.EVENT_NAME, OnCurrencyChangeHandle);
        RefreshCurrencyLabel();
    }

    void OnDisable()
    {
        EventDispatcher.RemoveEventListener(CurrencyChangeEvent.EVENT_NAME, OnCurrencyChangeHandle);
    }

    void OnCurrencyChangeHandle(IEvent e)
    {
        CurrencyChangeEvent evt = e as CurrencyChangeEvent;
        if (evt.currencyType == type)
        {
            RefreshCurrencyLabel();
        }
    }

    void RefreshCurrencyLabel()
    {
        if (currencyLabel != null)
        {
            // The amount is truncated to int, and integer division drops the remainder. For
            // example, 250000 shows "250K", 123456789 shows "123M", and exactly 100000 shows in
            // full.
            int count = (int)Var.getCurrency(type);
            if(count > 100000000)
            {
                currencyLabel.text = (count / 1000000).ToString() + "M";
            }
            else if (count > 100000)
            {
                currencyLabel.text = (count / 1000).ToString() + "K";
            }
            else
            {
                currencyLabel.text = count.ToString();
            }

        }
    }
}
