/*
 * Finds the bounding rectangle of the sprite's UVs inside its texture once, on Awake, and passes
 * it to the shader in the order min x, max x, min y, max y. It goes either into the renderer's
 * vertex color or into the _SpriteUvMinMax vector of a property block.
 */
using UnityEngine;

[ExecuteInEditMode]
public class NormalizeSpriteUvs : MonoBehaviour
{
    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private bool applyToVertexColor;

    MaterialPropertyBlock materialPropertyBlock;
	
	void Awake ()
	{
		Sprite sprite = spriteRenderer.sprite;
		Vector2[] uvs = sprite.uv;
		float min_x = 1f;
		float max_x = 0f;
		float min_y = 1f;
		float max_y = 0f;

		for(int i = 0 ; i < uvs.Length ; i ++)
		{
			if(uvs[i].x < min_x)
				min_x = uvs[i].x;
			if (uvs[i].x > max_x)
				max_x = uvs[i].x;
			if(uvs[i].y < min_y)
				min_y = uvs[i].y;
			if (uvs[i].y > max_y)
				max_y = uvs[i].y;
		}
        // The vertex-color route replaces any tint already set on the renderer.
        if (applyToVertexColor)
        {
            spriteRenderer.color = new Color(min_x, max_x, min_y, max_y);
        }
        else
        {
            materialPropertyBlock = new MaterialPropertyBlock();
            spriteRenderer.GetPropertyBlock(materialPropertyBlock);
            materialPropertyBlock.SetVector("_SpriteUvMinMax", new Vector4(min_x, max_x, min_y, max_y));
            spriteRenderer.SetPropertyBlock(materialPropertyBlock);
        }
	}
}
