// Stand-in for SagoApp.Content: ContentInfo (activation hooks, layer table), iOS settings attributes and LayerMask lookups in a layer table.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SagoApp.Content {
	[Serializable]
	public class ContentTagManager {
		public string[] Layers = new string[0];
	}

	public class ContentInfo : ScriptableObject {
		[SerializeField] private ContentTagManager m_TagManager = new ContentTagManager();

		public ContentTagManager TagManager {
			get { return m_TagManager; }
		}

		public virtual void OnProjectNavigatorWillActivateContent() {
		}

		public virtual void OnProjectNavigatorDidDeactivateContent() {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class iOSSettingsGroupAttribute : Attribute {
		public iOSSettingsGroupAttribute(Type type, string methodName) {
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class iOSMultiValueAttribute : Attribute {
		public iOSMultiValueAttribute(Type type, string methodName) {
		}
	}

	public class iOSSettingsGroupConfig {
		public string TitleKey { get; set; }
		public Dictionary<string, string> TitleLocalization { get; set; }
		public int Priority { get; set; }
	}

	public class iOSMultiValueConfig {
		public string TitleKey { get; set; }
		public Dictionary<string, string> TitleLocalization { get; set; }
		public Dictionary<string, Dictionary<string, string>> Values { get; set; }
	}

	public static class LayerMask {
		public static int GetMask(string[] layerTable, string[] names) {
			int mask = 0;
			foreach (var name in names) {
				int layer = NameToLayer(layerTable, name);
				if (layer >= 0) mask |= 1 << layer;
			}
			return mask;
		}

		public static string LayerToName(string[] layerTable, int layer) {
			return layer >= 0 && layer < layerTable.Length && layerTable[layer] != null ? layerTable[layer] : "";
		}

		public static int NameToLayer(string[] layerTable, string name) {
			return Array.IndexOf(layerTable, name);
		}
	}
}
