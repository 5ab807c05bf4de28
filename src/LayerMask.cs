/*
 * Resolves layer names and masks against the layer table of the JaltaRen ContentInfo asset,
 * passing each lookup to SagoApp.Content.LayerMask.
 */
using SagoApp.Content;
using UnityEngine; 

namespace JaltaRen
{
    public static class LayerMask
    {
        static private string[] Map
        {
            get
            {
            	// The asset is loaded from Resources each time Map is read, so every lookup reads
            	// the layer table afresh.
            	var contentInfo = Resources.Load("JaltaRen/ContentInfo", typeof(ContentInfo)) as ContentInfo;
               	return contentInfo.TagManager.Layers;
            }
        }
        
        public static int GetMask(params string[] names)
        {
            return SagoApp.Content.LayerMask.GetMask(Map, names);
        }

        public static string LayerToName(int layer)
        {
            return SagoApp.Content.LayerMask.LayerToName(Map, layer);
        }

        public static int NameToLayer(string name)
        {
            return SagoApp.Content.LayerMask.NameToLayer(Map, name);
        }
    }
}
