/*
 * Builds one grey UI material lazily from the named shader and reuses it, applies it to images,
 * and wraps Unity's integer random range.
 */
using System;
using SYROTO;
using SYROTO.Runtime.Network;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
	public class ToolsMan : GSingleton<ToolsMan>
	{
		Material grayMaterial = null;//灰色图片材质
		
		public Material GetGreyMat()
		{
			if (grayMaterial == null)
			{
				Shader shader = Shader.Find("UI/Default Grey");
				// If the shader isn't found, null is returned and the next call searches again.
				if (shader != null)
				{
					grayMaterial = new Material(shader);
				}
			}
			return grayMaterial;
		}

		public void SetUIGray(Image img)
		{
			img.material = GetGreyMat();
			img.SetMaterialDirty();
		}
		
		public int GetRandomNumber(int min, int max)
		{
			// The int overload of Range excludes max, so (1, 5) yields 1 to 4.
			return UnityEngine.Random.Range(min, max);
		}
	}
}
