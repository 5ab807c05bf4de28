// Stand-in for SagoApp.Project's ProjectNavigator: activates a ContentInfo and deactivates it when leaving for the project.
using System;
using SagoApp.Content;
using UnityEngine;

namespace SagoApp.Project {
	public class ProjectNavigator : MonoBehaviour {
		private static ProjectNavigator s_Instance;

		[NonSerialized] private ContentInfo m_ContentInfo;

		public static ProjectNavigator Instance {
			get { return s_Instance; }
		}

		public void ActivateContent(ContentInfo contentInfo) {
			m_ContentInfo = contentInfo;
			contentInfo.OnProjectNavigatorWillActivateContent();
		}

		public void DeactivateContent() {
			var contentInfo = m_ContentInfo;
			m_ContentInfo = null;
			if (contentInfo) contentInfo.OnProjectNavigatorDidDeactivateContent();
		}

		public void NavigateToProject() {
			DeactivateContent();
		}

		private void Awake() {
			s_Instance = this;
			DontDestroyOnLoad(gameObject);
		}
	}
}
