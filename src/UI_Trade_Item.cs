/*
 * Shows one slot of a trade: it holds an optional TradeItem, looks up its chart definition and
 * builds an inventory-item child under this transform to display it. The mode setter switches the
 * button, close icon and request placeholder. SetAssigned reads the current mode, so set mode
 * before assigning or the placeholder and Edit highlight will not reflect it. Clicks pass IAP,
 * tradeability and server checks, each of which can show a popup and stop, before calling the
 * listener registered through SetListener.
 */
using UnityEngine;

[ManagedBehaviourManager("WindowManager")]
public class UI_Trade_Item : ManagedBehaviour
{
    public TradeItem item { get; private set; }
    public PurchasableDef def { get; private set; }

    public enum Mode
    {
        None,
        NoButton,
        Request,
        Edit,
    }

    public bool assigned { get { return item != null; } }

    private UIButton _button;
    public UISprite spriteCloseIcon;
    public GameObject groupAssigned;
    public GameObject groupUnasssigned;

    public float inventoryItemScale = 0.5f;

    private Mode _mode = Mode.None;
    public Mode mode
    {
        get { return _mode; }
        set
        {
            _mode = value;
            // Each helper gets true only for its own mode, so switching turns the previous mode
            // off; Mode.None passes false to all three, which re-enables the button and hides the
            // close icon.
            SetModeNoButton(_mode == Mode.NoButton);
            SetModeRequest(_mode == Mode.Request);
            SetModeEdit(_mode == Mode.Edit);
        }
    }

    private UI_InventoryItem _invItem;

    private System.Action<UI_Trade_Item> _onClickEvent;

    public override void MAwake()
    {
        base.MAwake();
        _button = GetComponent<UIButton>();
    }

    void SetModeNoButton(bool inNoButton)
    {
        if (_button)
        {
            // Writes only when the current state disagrees with the requested one; without a
            // UIButton component this does nothing.
            if (_button.isEnabled && inNoButton)
                _button.enabled = false;
            else if (!_button.isEnabled && !inNoButton)
                _button.enabled = true;
        }
    }

    void SetModeRequest(bool inRequest)
    {
    }

    void SetModeEdit(bool inEdit)
    {
        // The close icon is visible only in Edit mode.
        SharedUtils.SetActiveUI(spriteCloseIcon.gameObject, inEdit);
    }

    public void SetListener(System.Action<UI_Trade_Item> onClick)
    {
        _onClickEvent = onClick;
    }

    public void BtnClicked_Item()
    {
        // The checks run in order (IAP, untradeable, other server), and each returns after its
        // popup, so the listener fires only when all pass; before any assignment def is null and
        // the first two checks are skipped.
        if (def != null && def.isIAP)
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("26658"), LocalizationChartData.GetString("17640"));
            return;
        }

        if (def != null && !def.canTrade)
        {
            WindowManager.QueuePopupOK(LocalizationChartData.GetString("26657"), LocalizationChartData.GetString("17640"));
            return;
        }

        // With no buddy card instance the server check is skipped entirely.
        if (UI_BuddyCard.instance != null)
        {
            if (!UI_BuddyCard.instance.IsOnMyServer)
            {
                Dbg.Log("---------------------- !IsOnMyServer");
                var title = LocalizationChartData.GetString("21558");
                var ok = LocalizationChartData.GetString("17640");
                var yes = LocalizationChartData.GetString("21560");
                var no = LocalizationChartData.GetString("21561");

                // TradeNotMyServer receives the name of the pressed popup button.
                WindowManager.QueuePopupYesNo(title, ok, TradeNotMyServer, yes, no);
                return;
            }
        }

        if (null != _onClickEvent)
            _onClickEvent(this);
    }

    void TradeNotMyServer(string inButton)
    {
        // Only "btn_yes" joins the room; any other answer just closes the popup.
        if (inButton == "btn_yes")
        {
            UI_BuddyCard.instance.BtnClicked_JoinRoom();
        }
    }

    public void SetUnassigned()
    {
        SetAssigned(null);
    }

    /// <summary>
    /// Passing null clears the slot; def is left from the previous assignment, and any previously
    /// created inventory item is destroyed.
    /// </summary>
    public void SetAssigned(TradeItem inTradeItem)
    {
        item = inTradeItem;
        // The old child is destroyed before a new one is made, so at most one inventory item
        // exists under this slot.
        if (_invItem != null)
        {
            Destroy(_invItem.gameObject);
            _invItem = null;
        }
        if (assigned)
        {
            // Every type other than AvatarAccessory is looked up in the den accessory chart.
            if (inTradeItem.type == TradeItemType.AvatarAccessory)
                def = AvatarAccessoryChartData.GetDefWithDefID(inTradeItem.defId);
            else
                def = DenAccessoryChartData.GetDefWithDefID(inTradeItem.defId);

            _invItem = UI_InventoryItem.Create(
                def,
                UI_InventoryItem.Mode.Trade,
                inTradeItem.color1DefID,
                inTradeItem.color2DefID,
                inTradeItem.color3DefID,
                inTradeItem.color4DefID,
                transform,
                inventoryItemScale);
        }

        SharedUtils.SetActiveUI(groupAssigned, assigned);
        // The empty placeholder appears only in Request mode; in other modes an empty slot shows
        // neither group.
        SharedUtils.SetActiveUI(groupUnasssigned, !assigned && mode == Mode.Request);

        // The highlight is applied only here, at assignment time, so changing to Edit mode
        // afterwards does not recolour an existing item.
        if (mode == Mode.Edit && _invItem != null)
        {
            _invItem.spriteBG.color = SharedUtils.SetColor(255, 246, 115);
        }
    }
}
