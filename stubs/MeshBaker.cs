// Stand-in for Mesh Baker (DigitalOpus.MB.Core): it keeps the set of objects combined into its
// target renderer, which it shows while the set holds anything. It builds no mesh.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DigitalOpus.MB.Core
{
    [Serializable]
    public class MB3_MeshCombiner
    {
        public Renderer targetRenderer;
    }

    public class MB3_MeshBaker : MonoBehaviour
    {
        public MB3_MeshCombiner meshCombiner;
        public List<GameObject> combined = new List<GameObject>();

        public void ClearMesh()
        {
            combined.Clear();
        }

        public bool AddDeleteGameObjects(GameObject[] gos, GameObject[] deleteGOs, bool disableRendererInSource)
        {
            foreach (GameObject go in deleteGOs ?? new GameObject[0])
                combined.Remove(go);
            foreach (GameObject go in gos ?? new GameObject[0])
            {
                if (!combined.Contains(go))
                    combined.Add(go);
                if (disableRendererInSource && go.GetComponent<Renderer>() != null)
                    go.GetComponent<Renderer>().enabled = false;
            }
            return true;
        }

        public void Apply()
        {
            meshCombiner.targetRenderer.enabled = combined.Count > 0;
        }
    }
}
