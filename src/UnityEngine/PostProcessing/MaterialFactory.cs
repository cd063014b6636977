/*
 * Caches one material per shader name, creating it from Shader.Find on first request and reusing
 * it after that. Dispose destroys every cached material through GraphicsUtils and empties the
 * cache, so later Get calls build fresh materials.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace UnityEngine.PostProcessing
{
    public sealed class MaterialFactory : IDisposable
    {
        Dictionary<string, Material> m_Materials;

        public MaterialFactory()
        {
            m_Materials = new Dictionary<string, Material>();
        }

        public Material Get(string shaderName)
        {
            Material material;

            if (!m_Materials.TryGetValue(shaderName, out material))
            {
                var shader = Shader.Find(shaderName);

                if (shader == null)
                {
                    // An unknown shader throws and nothing is cached.
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));
                }

                material = new Material(shader)
                {
                    name = string.Format("PostFX - {0}", shaderName.Substring(shaderName.LastIndexOf("/") + 1)),
                    hideFlags = HideFlags.DontSave
                };

                m_Materials.Add(shaderName, material);
            }

            return material;
        }

        public void Dispose()
        {
            // Clean up the material list
            using (var enumerator = m_Materials.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var mat = enumerator.Current.Value;
                    GraphicsUtils.Destroy(mat);
                }
            }

            m_Materials.Clear();
        }
    }
}
