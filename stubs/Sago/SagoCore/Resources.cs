// Stand-in for SagoCore.Resources: maps "<root>/_Resources_/<path>.<ext>" to the Resources path "<path>" and loads it synchronously.
using System;

namespace SagoCore.Resources {
	public class ResourceReference {
		private string m_ResourcePath;

		public ResourceReference(string resourcePath) {
			m_ResourcePath = resourcePath;
		}

		public string ResourcePath {
			get { return m_ResourcePath; }
		}
	}

	public static class ResourceMap {
		public static ResourceReference GetResourceReference(string path) {
			path = path.Replace('\\', '/');
			int index = path.IndexOf("_Resources_/", StringComparison.Ordinal);
			if (index >= 0) path = path.Substring(index + "_Resources_/".Length);
			int dot = path.LastIndexOf('.');
			if (dot > path.LastIndexOf('/')) path = path.Substring(0, dot);
			return new ResourceReference(path);
		}
	}

	public class ResourceReferenceLoader {
		public UnityEngine.Object asset;

		public static ResourceReferenceLoader Load<T>(ResourceReference reference) where T : UnityEngine.Object {
			return Load(reference, typeof(T));
		}

		public static ResourceReferenceLoader Load(ResourceReference reference, Type type) {
			return new ResourceReferenceLoader { asset = UnityEngine.Resources.Load(reference.ResourcePath, type) };
		}
	}
}
