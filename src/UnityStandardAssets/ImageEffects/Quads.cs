	/*
	 * Builds and caches a grid of quad meshes covering totalWidth × totalHeight cells. GetMeshes
	 * reuses the cached meshes while every mesh is still alive and the cell count is unchanged.
	 * Otherwise it splits the cells into chunks and builds each chunk with GetMesh. Cleanup
	 * destroys the meshes and clears the cache.
	 */
	using UnityEngine;
		namespace UnityStandardAssets.ImageEffects
	{
		class Quads
		{
			static Mesh[] meshes;
			static int currentQuads = 0;
		
			static bool HasMeshes() {
				if (meshes == null)
					return false;
				foreach (Mesh mesh in meshes)
					if (null == mesh) return false;
				return true;
			}
		
			public static void Cleanup() {
				if (meshes == null) return;
				for (int i = 0; i < meshes.Length; i++)
					if (null != meshes[i]) {
						GameObject.DestroyImmediate(meshes[i]);
						meshes[i] = null;
					}
				meshes = null;
			}
		
			public static Mesh[] GetMeshes(int totalWidth, int totalHeight) {
				// Only the product is compared, so any grid with the same cell count reuses the
				// cache.
				if (HasMeshes() && currentQuads == (totalWidth*totalHeight))
					return meshes;
		
				int maxQuads = 10833;
		
				int totalQuads = currentQuads = (totalWidth*totalHeight);
				// The mesh count is rounded up, so 100×200 = 20000 quads gives two meshes, the
				// first with 10833 quads and the second with 9167. Zero cells gives an empty
				// array.
				meshes = new Mesh[Mathf.CeilToInt((1.0f*totalQuads)/(1.0f*maxQuads))];
		
		
				int index = 0;
				int offset = 0;
		
				while (offset < totalQuads) {
					// Only the last chunk is smaller than maxQuads.
					int quadCount = Mathf.FloorToInt(Mathf.Clamp(totalQuads - offset, 0, maxQuads));
					meshes[index] = GetMesh(quadCount, offset, totalWidth, totalHeight);
					index++;
					offset += maxQuads;
				}
		
				return meshes;
			}
			
			static Mesh GetMesh(int triCount, int triOffset, int totalWidth, int totalHeight) {
				Mesh mesh = new Mesh();
				mesh.hideFlags = HideFlags.DontSave;
		
				Vector3[] vertices = new Vector3[triCount*4];
				Vector2[] uvs = new Vector2[triCount*4];
				Vector2[] uv2s = new Vector2[triCount*4];
				int[] indices = new int[triCount*6];
				
				for (int i = 0; i < triCount; i++) {
					int offset = i*4;
					int tOffset = i*6;
			        
					int trisIndex = triOffset+i;
			        
					// Cells are laid out row-major: with totalWidth 4, cell 6 gets x = 2/4 = 0.5
					// and row 1, so y = 1/totalHeight.
					float x = Mathf.Floor(trisIndex%totalWidth)/totalWidth;
					float y = Mathf.Floor(trisIndex/totalWidth)/totalHeight;
			        
					// All four corners share one point, mapped from the 0..1 range to -1..1. Only
					// uv tells the corners apart, and uv2 carries the cell's grid position.
					vertices[offset + 3] = vertices[offset + 2] = vertices[offset + 1] = vertices[offset + 0] =  new Vector3(x*2.0f-1.0f, y*2.0f-1.0f, 1.0f);
					uvs[offset + 0] = new Vector2(0.0f, 0.0f);
					uvs[offset + 1] = new Vector2(1.0f, 0.0f);
					uvs[offset + 2] = new Vector2(0.0f, 1.0f);
					uvs[offset + 3] = new Vector2(1.0f, 1.0f);
					uv2s[offset + 0] = new Vector2(x, y);
					uv2s[offset + 1] = new Vector2(x, y);
					uv2s[offset + 2] = new Vector2(x, y);
					uv2s[offset + 3] = new Vector2(x, y);
					
					indices[tOffset + 0] = offset + 0;
					indices[tOffset + 1] = offset + 1;
					indices[tOffset + 2] = offset + 2;
					
					// The second triangle reuses corners 1 and 2, so the quad is split along its
					// diagonal.
					indices[tOffset + 3] = offset + 1;
					indices[tOffset + 4] = offset + 2;
					indices[tOffset + 5] = offset + 3;
				}
		
				mesh.vertices = vertices;
				mesh.triangles = indices;
				mesh.uv = uvs;
				mesh.uv2 = uv2s;
				
				return mesh;
			}
			
		}
	}
