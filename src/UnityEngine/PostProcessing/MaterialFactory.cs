/*
 * Caches one Material per shader name, creating it from Shader.Find on the first request and
 * returning the same instance afterwards. An unknown shader name throws ArgumentException. Dispose
 * destroys every cached material and empties the cache.
 */
namespace UnityEngine.PostProcessing
{
    using System;
    using System.Collections.Generic;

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
                    throw new ArgumentException(string.Format("Shader not found ({0})", shaderName));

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
            var enumerator = m_Materials.GetEnumerator();

            while (enumerator.MoveNext())
                GraphicsUtils.Destroy(enumerator.Current.Value);

            // Emptying the cache means a later Get builds a fresh material rather than returning a
            // destroyed one.
            m_Materials.Clear();
        }
    }
}
