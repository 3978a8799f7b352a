/*
 * Typed wrapper for the Start component: two images, the four button classes, and its first
 * transition, all picked by index.
 */
using UnityEngine;
using FairyGUI;
using FairyGUI.Utils;

namespace UI
{
	public class UI_Start : GComponent
	{
		public const string URL = "ui://v3lta0jvry172";

		public GImage m_n0;
		public GImage m_n2;
		public UI_Button1 m_n3;
		public UI_Button2 m_n8;
		public UI_Button3 m_n9;
		public UI_Button4 m_n10;
		public Transition m_t0;

		public static UI_Start CreateInstance()
		{
			return (UI_Start)UIPackage.CreateObject("UI","Start");
		}

		public override void ConstructFromXML(XML xml)
		{
			base.ConstructFromXML(xml);

			m_n0 = (GImage)GetChildAt(0);
			m_n2 = (GImage)GetChildAt(1);
			// These casts succeed only because UIBinder registered the button classes before this
			// component was created.
			m_n3 = (UI_Button1)GetChildAt(2);
			m_n8 = (UI_Button2)GetChildAt(3);
			m_n9 = (UI_Button3)GetChildAt(4);
			m_n10 = (UI_Button4)GetChildAt(5);
			m_t0 = GetTransitionAt(0);
		}
	}
}
