/*
 * Holds the shop panel's text fields and passes its buy and close button taps on as UnityEvents to
 * whatever listeners are attached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;
using UnityEngine.Events;

public class ShopPanel : MonoBehaviour {

    public Text BoxText;
    public Text BuyButtonTopText;
    public Text BuyButtonBottomText;
    public Text CharactersHeaderText;
    public Text ToolsHeaderText;
    public Text ColorsHeaderText;
    public Text AccessoriesHeaderText;
    public Text RestoreButtonText;

    public UnityEvent OnBuy;
    public UnityEvent OnClose;

    public void BuyButtonTap()
    {
        OnBuy.Invoke();
    }

    public void CloseButtonTap()
    {
        OnClose.Invoke();
    }

    /// <summary>
    /// A null table leaves the texts unchanged. Otherwise every key must be present, because the
    /// dictionary indexer throws KeyNotFoundException for a missing one. Both buy-button lines get
    /// the same string.
    /// </summary>
    public void ApplyLocalizeStrings(Dictionary<string, string> strings)
    {
        if (strings == null) return;

        BoxText.text                = strings["box"];
        BuyButtonTopText.text       = strings["buy-button"];
        BuyButtonBottomText.text    = strings["buy-button"];

        CharactersHeaderText.text   = strings["characters-header"];
        ToolsHeaderText.text        = strings["tools-header"];
        ColorsHeaderText.text       = strings["colors-header"];
        AccessoriesHeaderText.text  = strings["accessories-header"];

        RestoreButtonText.text      = strings["restore-button"];
    }
}
