/*
 * Runs timed block blasts through a coroutine on one scene instance. Bomb starts BombRoutine,
 * which spreads outward one layer every 0.1 seconds. BombShell mines a block and returns its
 * active neighbours that lack a Durable component, and those become the next layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TerroristManager : MonoBehaviour
{
    public static TerroristManager instance;

    void Start()
    {
        // A second instance logs a message and replaces the first.
        if(instance != null){
            Debug.Log("you messed up");
        }

        instance = this;
    }

    static List<Block> BombShell(Block block){
        // A block reached twice within one layer is already inactive, so it is mined only once.
        if(block.gameObject.activeSelf)
        {
            block.Mine();
        }
        List<Block> l = new List<Block>();
        Block n = block.GetAdjacent(new Vector3(0, 0, 1));
        if(n != null && n.gameObject.activeSelf && !n.gameObject.GetComponentInChildren<Durable>()){
            l.Add(n);
        }
        n = block.GetAdjacent(new Vector3(0, 0, -1));
        if(n != null && n.gameObject.activeSelf && !n.gameObject.GetComponentInChildren<Durable>())
        {
            l.Add(n);
        }
        n = block.GetAdjacent(new Vector3(0, 1, 0));
        if(n != null && n.gameObject.activeSelf && !n.gameObject.GetComponentInChildren<Durable>()){
            l.Add(n);
        }
        n = block.GetAdjacent(new Vector3(0, -1, 0));
        if(n != null && n.gameObject.activeSelf && !n.gameObject.GetComponentInChildren<Durable>()){
            l.Add(n);
        }
        n = block.GetAdjacent(new Vector3(1, 0, 0));
        if(n != null && n.gameObject.activeSelf  && !n.gameObject.GetComponentInChildren<Durable>()){
            l.Add(n);
        }
        n = block.GetAdjacent(new Vector3(-1, 0, 0));
        if(n != null && n.gameObject.activeSelf && !n.gameObject.GetComponentInChildren<Durable>()){
            l.Add(n);
        }if(n != null && n.gameObject.activeSelf && !n.gameObject.GetComponentInChildren<Durable>()){
            l.Add(n);
        }
        return l;
    }


    IEnumerator BombRoutine(Block block, int depth){
        List<Block> nextLayer = new List<Block>();
            List<Block> lastLayer = new List<Block>();
        lastLayer.Add(block);
        // depth is the number of layers: depth 1 mines only the starting block, and depth 2 also
        // mines its non-Durable neighbours. Durable blocks are never added, so the spread stops at
        // them.
        for(int i = 0; i < depth; i++)
        {
            yield return new WaitForSeconds(0.1f);
            foreach(Block b in lastLayer){
                nextLayer.AddRange(BombShell(b));
            }
            lastLayer = nextLayer; 
            nextLayer = new List<Block>();
        }
    }

    public static void Bomb(Block block, int depth){
        if(block == null || !block.gameObject.activeSelf)
            return;
        if(block.gameObject.GetComponentInChildren<Durable>()){
            // A Durable starting block is still blasted, but with fewer layers: depth 3 with
            // bonusStrength 1 gives 2, and a depth of 0 or less mines nothing.
            depth -= block.gameObject.GetComponentInChildren<Durable>().bonusStrength;
        }
        instance.StartCoroutine(instance.BombRoutine(block, depth));
    }
}
