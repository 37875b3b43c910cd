/*
 * While the left mouse button is held, raycasts each frame from this object's camera through the
 * cursor. It paints the hit texel magenta and records its pixel coordinates and texture name in
 * the public fields.
 */
using UnityEngine;

public class PaintMeshCollider : MonoBehaviour
{
    public int pixelx;
    public int pixely;
    public string texName;

    // Update is called once per frame
    void Update()
    {
        // Intento de pintura  
        if (Input.GetMouseButton(0))
        {
            // Area de tiro 
            RaycastHit hit;

            // Buscamos por colisiones com o mouse!  
            if (Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit))
            {

                // Pegamos o renderer do objeto colidido
                Renderer rend = hit.collider.renderer;

                // A MeshCollider is required because RaycastHit.textureCoord is only filled for
                // mesh collider hits.
                MeshCollider meshCollider = hit.collider as MeshCollider;

                // Testando se esta tudo ok     
                if (rend == null || rend.sharedMaterial == null || rend.sharedMaterial.mainTexture == null || meshCollider == null)
                    return;

                // Uma vez que tenhamos passado esse teste, pegamos a textura aplicada no objeto 
                Texture2D tex = (Texture2D)rend.material.mainTexture;

                // Convertendo a UV em uma posicao de pixel
                Vector2 pCoord = hit.textureCoord;
                pCoord.x *= tex.width;
                // For example, UV (0.5, 0.25) on a 256×256 texture gives pixel (128, 64).
                pCoord.y *= tex.height;

                // Definindo a posição do pixel...
                pixelx = (int)pCoord.x;
                pixely = (int)pCoord.y;
                texName = tex.name;

                // Pintando de magenta para facilitar a visualização.
                tex.SetPixel((int)pCoord.x, (int)pCoord.y, Color.magenta);
                // Apply uploads the changed pixel and runs every frame the button is held.
                tex.Apply();
            }
        }
    }
}
