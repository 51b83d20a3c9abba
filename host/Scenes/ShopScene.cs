// The shop as the start screen and the salon hold it: button, panel, message panel and parental gate.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// Each name is used twice: as the object name of a label and as the public ShopPanel field
		/// that receives that label by reflection. A name with no matching field makes GetField
		/// return null, and SetValue then throws.
		/// </summary>
		static readonly string[] panelTexts = { "BoxText", "BuyButtonTopText", "BuyButtonBottomText", "CharactersHeaderText", "ToolsHeaderText", "ColorsHeaderText", "AccessoriesHeaderText", "RestoreButtonText" };

		/// <summary>
		/// A screen-space canvas is used, so its world units are screen pixels and the shop sits at
		/// the screen's centre.
		/// </summary>
		static Shop Shop()
		{
			// A screen-space canvas: its world units are screen pixels, and the shop sits at its centre.
			GameObject canvas = Build.Object("ShopCanvas", null, Screen.width / 2f, Screen.height / 2f);
			canvas.Add<Canvas>();
			GameObject root = Build.Object("Shop", canvas);
			Build.Object("EventSystem", root).Add<EventSystem>();
			Shop shop = root.Add<Shop>();
			root.Add<ShopAnimations>();

			// ShopButton is built at the scene root, outside the shop canvas.
			GameObject button = Build.Object("ShopButton");
			Build.Button("ShopButtonButton", button).gameObject.Add<ButtonScaleFx>();

			GameObject panelObject = Build.Object("ShopPanel", root);
			ShopPanel panel = panelObject.Add<ShopPanel>();
			foreach (string text in panelTexts)
				typeof(ShopPanel).GetField(text).SetValue(panel, Build.Label(text, panelObject));
			// The events are created new before the listeners are added, so each registered
			// listener is the only one on its event.
			panel.OnBuy = new UnityEngine.Events.UnityEvent();
			panel.OnClose = new UnityEngine.Events.UnityEvent();
			panel.OnBuy.AddListener(shop.Buy);
			// Closing hides the shop with true.
			panel.OnClose.AddListener(() => shop.Hide(true));
			// The sound paths are under Sounds, which Placeholders maps to generated clips.
			Build.Button("BuyButton", panelObject, panel.BuyButtonTap).gameObject.Add<ButtonSoundFx>(s => { s.TouchDownClipPath = "Sounds/ui_button_down"; s.TouchUpClipPath = "Sounds/ui_button_pressed"; });
			Build.Button("CloseButton", panelObject, panel.CloseButtonTap);

			GameObject message = Build.Object("MessagePanel", root);
			MessagePanel messagePanel = message.Add<MessagePanel>(m => { m.Title = Build.Label("Title", message); m.Body = Build.Label("Body", message); });

			GameObject gate = Build.Object("ParentalLock", root);
			gate.Add<CanvasRenderer>();
			ParentalLockUnity parentalLock = gate.Add<ParentalLockUnity>(p =>
			{
				p.Challenge = Build.Label("Challenge", gate);
				// Ten digit buttons are made, Digit0 to Digit9, and array index i holds the button
				// named for digit i.
				p.DigitButtons = new Button[10];
				for (int i = 0; i < 10; i++) p.DigitButtons[i] = Build.Button("Digit" + i, gate);
				p.CloseButton = Build.Button("GateCloseButton", gate);
			});

			// The Shop is given its parts only after every part exists.
			shop.ShopPanel = panelObject;
			shop.ShopButton = button;
			shop.MessagePanel = messagePanel;
			shop.ParentalLock = parentalLock;
			return shop;
		}
	}
}
