/*
 * Typed wrapper for the Button2 item in the UI package. Its constructor stores the first
 * controller and the first four children as fields.
 */
using UnityEngine;
using FairyGUI;
using FairyGUI.Utils;

namespace UI
{
	public class UI_Button2 : GButton
	{
		public const string URL = "ui://v3lta0jvk0s18";

		public Controller m_button;
		public GTextField m_title;
		public GTextField m_title_2;
		public GTextField m_title_3;
		public GTextField m_title_4;

		public static UI_Button2 CreateInstance()
		{
			return (UI_Button2)UIPackage.CreateObject("UI","Button2");
		}

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);

			m_button = GetControllerAt(0);
			// A child that is not a GTextField makes this cast throw InvalidCastException.
			m_title = (GTextField)GetChildAt(0);
			m_title_2 = (GTextField)GetChildAt(1);
			m_title_3 = (GTextField)GetChildAt(2);
			m_title_4 = (GTextField)GetChildAt(3);
		}
	}
}
