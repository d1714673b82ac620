/*
 * Scatters trees over the world surface after Spawner has built every chunk and set world. It
 * walks x and z in random steps of 2 or 3 and reads the surface height from the Perlin function.
 * By height band and a random roll it places a normal or palm tree structure starting at the block
 * above the surface.
 */
using UnityEngine;

public class TreeSpawner : MonoBehaviour
{
	private static int spacing = 14; // higher number = less dense

	public static Spawner world;

	private static int seed = 1729;
    public static void SpawnTrees()
	{
		for(int x = 2; x < world.chunksX*Spawner.width-2; x+=Random.Range(2,4))
		{
			for(int z = 2; z < world.chunksZ*Spawner.length-2; z+=Random.Range(2,4))
			{
				int y = (int)ChunkBlocks.GetPerlinValue(x, z);
				Block origin = world.GetBlock(x, y+1, z);
				// Random.Range excludes its upper bound, so the roll gives 0 to 13 and a 1-in-14
				// chance.
				if(y < ChunkBlocks.snowPeak-1 && y > ChunkBlocks.waterLevel+2 && Random.Range(0,spacing)==1)
				{
					SpawnTree(origin);
				}
				else if(y <= ChunkBlocks.waterLevel+1 && y > ChunkBlocks.waterLevel && Random.Range(0,spacing)==1)
				{
					SpawnPalmTree(origin);
				}
			}
		}
	}

	private static void SpawnTree(Block origin)
	{
		BlockChange tree = StructureManager.GetStructure("tree");
		Chunk chunk = origin.getChunk();
		Vector3 offset = origin.GetLocalPos() + new Vector3(-2, 0, -2);
		chunk.ApplyAlternateChanges(tree, offset, 0);
		BlockChange next = StructureManager.GetStructure("tree pt 2");
		// The second part uses the same local offset in the chunk one step along -y.
		chunk.GetNearChunk(new Vector3(0f,-1f,0)).ApplyAlternateChanges(next, offset, 0);
	}
	private static void SpawnPalmTree(Block origin)
	{
		int direction = Random.Range(0,4);
		BlockChange tree = StructureManager.GetStructure("palm tree 1");
		Chunk chunk = origin.getChunk();
		Vector3 offset = origin.GetLocalPos() + new Vector3(-2, 0, -2);
		switch (direction)
		{
			case 0: //up
				offset += new Vector3(0,0,-1);
				break;
			case 1: //right
				offset += new Vector3(-1,0,0);
				break;
			case 2: //down
				offset += new Vector3(0,0,1);
				break;
			case 3: //left
				offset += new Vector3(1,0,0);
				break;
		}
		chunk.ApplyAlternateChanges(tree, offset, direction);
		BlockChange next = StructureManager.GetStructure("palm tree 2");
		chunk.GetNearChunk(new Vector3(0f,-1f,0)).ApplyAlternateChanges(next, offset, direction);

	}

}
