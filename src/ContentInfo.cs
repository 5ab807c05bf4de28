/*
 * Declares the app's entries in the iOS settings bundle and reacts when the content is activated
 * or deactivated. Two attributes name static factory methods: one supplies the localized title of
 * the settings group, and the other, on PlayerPref_Key_AppTheme, supplies the localized theme
 * choices. Activation sets the frame rate, and deactivation tears down three shared objects after
 * the base class has run.
 */
using System;
using System.Collections.Generic;
using SagoApp.Content;
using UnityEngine;
using JaltaRen.Activity;
using JaltaRen.Dress;

namespace JaltaRen
{
	/// <summary>
	/// The factory method is found by its name string, so renaming GetiOSSettingsGroupConfig breaks
	/// the link.
	/// </summary>
	[iOSSettingsGroup(typeof(ContentInfo), "GetiOSSettingsGroupConfig")]
	public class ContentInfo : SagoApp.Content.ContentInfo
	{
		// Settings for the in-app settings plist
		public static string AppTheme_Default = "AppTheme.Default";
		/// <summary>
		/// These strings are the keys of the theme choices built in
		/// GetiOSMultiValueConfig_AppTheme.
		/// </summary>
		public static string AppTheme_Original = "AppTheme.Original";
		public static string AppTheme_Halloween = "AppTheme.Halloween";
		public static string AppTheme_Easter = "AppTheme.Easter";
		public static string AppTheme_Holiday = "AppTheme.Holiday";
		[iOSMultiValue(typeof(ContentInfo), "GetiOSMultiValueConfig_AppTheme")]
		public static string PlayerPref_Key_AppTheme = "JaltaRen.AppTheme";

		private static iOSSettingsGroupConfig GetiOSSettingsGroupConfig()
		{
			return new iOSSettingsGroupConfig
			{
				TitleKey = "JaltaRen.AppName",
				TitleLocalization = new Dictionary<string, string>() {
					{"en", "Dress Up"},
					{"de", "Babyfasching"},
					{"fr", "Déguisons-nous!"},
					{"ja", "ベイビー ドレスアップ"},
					{"ru", "Наряды для Малышей"},
					{"zh-Hans", "宝宝换装"},
					{"zh-Hant", "寶寶扮裝樂"}
				},
				Priority = 0
			};

		}

		/// <summary>
		/// Each theme key maps to its labels by language code. The entries are listed as Default,
		/// Original, Easter, Halloween, Holiday.
		/// </summary>
		private static iOSMultiValueConfig GetiOSMultiValueConfig_AppTheme()
		{
			return new iOSMultiValueConfig
			{
				TitleKey = "JaltaRen.AppTheme",
				TitleLocalization = new Dictionary<string, string>() {
					{"en", "App Theme"},
					{"de", "App-Theme"},
					{"fr", "Thème de l'appli"},
					{"ja", "アプリのテーマ"},
					{"ru", "Тема приложения"},
					{"zh-Hans", "应用程序主题"},
					{"zh-Hant", "應用程式主題"}
				},
				Values = new Dictionary<string, Dictionary<string, string>>() {
					{
						AppTheme_Default, new Dictionary<string, string>{
							{"en", "Default"},
							{"de", "Standard"},
							{"fr", "Défaut"},
							{"ja", "デフォルト"},
							{"ru", "По умолчанию"},
							{"zh-Hans", "默认"},
							{"zh-Hant", "默認"}
						}
					}, {
						AppTheme_Original, new Dictionary<string, string>{
							{"en", "Original"},
							{"de", "Original"},
							{"fr", "Version originale"},
							{"ja", "オリジナル"},
							{"ru", "Предыдущая версия"},
							{"zh-Hans", "原始版"},
							{"zh-Hant", "原始版"}
						}
					}, {
						AppTheme_Easter, new Dictionary<string, string>{
							{"en", "Easter"},
							{"de", "Ostern"},
							{"fr", "Pâques"},
							{"ja", "イースター"},
							{"ru", "Пасха"},
							{"zh-Hans", "复活节"},
							{"zh-Hant", "復活節"}
						}
					}, {
						AppTheme_Halloween, new Dictionary<string, string>{
							{"en", "Halloween"},
							{"de", "Halloween"},
							{"fr", "Halloween"},
							{"ja", "ハロウィン"},
							{"ru", "Хеллоуин"},
							{"zh-Hans", "万圣节"},
							{"zh-Hant", "萬聖節"}
						}
					}, {
						AppTheme_Holiday, new Dictionary<string, string>{
							{"en", "Holiday"},
							{"de", "Feiertag"},
							{"fr", "Période des fêtes"},
							{"ja", "ホリデー"},
							{"ru", "Праздник"},
							{"zh-Hans", "节日版"},
							{"zh-Hant", "節日版"}
						}
					}
				}
			};
		}

		public override void OnProjectNavigatorWillActivateContent()
		{
			base.OnProjectNavigatorWillActivateContent();
			// Set after the base handler runs, so the content starts with a 60 frames-per-second
			// target.
			Application.targetFrameRate = 60;
		}

		public override void OnProjectNavigatorDidDeactivateContent()
		{
			base.OnProjectNavigatorDidDeactivateContent();
			// Runs after the base deactivation and clears the continue button, dress item catalog
			// and outfit manager through their static Destroy methods.
			ContinueButton.Destroy();
			DressItemCatalog.Destroy();
			DressOutfitManager.Destroy();
		}
	}
}
