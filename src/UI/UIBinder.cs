/*
 * Registers each generated component class against its package item URL, so FairyGUI builds those
 * items as these classes. It must run before any of them is created.
 */
using UnityEngine;
using FairyGUI;

namespace UI
{
	public class UIBinder
	{
		public static void BindAll()
		{
			UIObjectFactory.SetPackageItemExtension(UI_Button1.URL, typeof(UI.UI_Button1));
			UIObjectFactory.SetPackageItemExtension(UI_Button2.URL, typeof(UI.UI_Button2));
			UIObjectFactory.SetPackageItemExtension(UI_Button3.URL, typeof(UI.UI_Button3));
			UIObjectFactory.SetPackageItemExtension(UI_Button4.URL, typeof(UI.UI_Button4));
			UIObjectFactory.SetPackageItemExtension(UI_Start.URL, typeof(UI.UI_Start));
		}
	}
}
