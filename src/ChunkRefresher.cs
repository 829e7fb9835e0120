using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ChunkRefresher : MonoBehaviour
{
    // This code is just for Play Mode time and Edit Mode time alike

    public List<Chunk> chunksInThisDecor;

    public void ReplacePrefabs()
    {
        Chunk[] oldChunks = GetComponentsInChildren<Chunk>();

        if (oldChunks.Length <= 0)
        {
            print("No Chunks were found in the Decor gameobject ... Aborting operation");
            return;
        }

        if (chunksInThisDecor.Count <= 0) //This is the chunk list, that only has the NEW Prefabs 
        {
            print("No Chunk prefabs were found in the Decor ChunkRefresher prefab list ... Aborting operation");
            return;
        }

        for (int i = 0; i < chunksInThisDecor.Count; i++)
        {
            print("Adding prefab " + chunksInThisDecor[i].gameObject.name);
            //place it in the hierarchy replacing the old prefab
            Chunk newChunk = Instantiate(chunksInThisDecor[i]);

            for (int j = 0; j < oldChunks.Length; j++)
            {
                if (oldChunks[j].gameObject.name == chunksInThisDecor[i].gameObject.name)
                {
                    //Copy the transform

                    print("found match by name!");
                    newChunk.transform.parent = this.transform;
                    newChunk.transform.localPosition = oldChunks[j].transform.localPosition;
                    newChunk.transform.localRotation = oldChunks[j].transform.localRotation;
                    newChunk.transform.localScale = oldChunks[j].transform.localScale;
                    newChunk.name = chunksInThisDecor[i].gameObject.name;

                    break;
                }
            }
        }
        print("Destroying previous prefabs");
        for (int i = 0; i < oldChunks.Length; i++)
        {
            DestroyImmediate(oldChunks[i].gameObject);
        }
    }

    void Start()
    {

    }
    void Update()
    {

    }
}
