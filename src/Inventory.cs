using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A flat list in which copies of an item are kept next to each other; a logical index counts runs
/// of equal items, not list entries.
/// </summary>
[System.Serializable]
public class Inventory
{
    public List<string> items;

    public Inventory(){
        items = new List<string>();
    }

    //Adds item to inventory
    public void AddItem(string item)
    {
        for(int i = 0; i < items.Count; i++){
            if(items[i] == item){
                // A new copy goes right after an existing copy, keeping the copies contiguous.
                items.Insert(i + 1, item);
                return;
            }
        }
        items.Add(item);
    }

    //Removes one item from inventory
    public void RemoveItem(string item)
    {
        items.Remove(item);
    }

    //removes n of an item from inventory
    public void UseItems(string item, int quantity){
        for(int i = 0; i < quantity; i++){
            // Stops removing, without error, once no copies remain.
            items.Remove(item);
        }
    }

    //how many of an item in the inventory
    public int Quantity(string item)
    {
        int q = 0;
        foreach(string s in items){
            if(s.Equals(item))
            q++;
        }
        return q;
    }

    //Gets item at index
    //Indexing takes into account quantity
    public string GetItem(int index)
    {
        int rawindex = GetRawIndex(index);

        if(rawindex == -1){
            return null;
        }else{
            return items[rawindex];
        }
    }

    

    //Returns the raw index of the item at a particular index 
    //(think of an itemrange between each item)
    //(-1) if index is out of bounds
    public int GetRawIndex(int index){
        if(!(items.Count > 0)){
            return -1;
        }
        int nitems = 1; //it's one indexed because of mathematics
        int current = 0;

        if(items.Count == 1){
            if(index == 0){
                return 0;
            }else{
                return -1;
            }
        }

        while(!(nitems > index)){//use more iterations if not true
            current++;

            if(!(current < items.Count)){//index out of bounds
                return -1;
            }
            //if the current item is different from the past item, this is a new item
            if(!(items[current] == items[current - 1])){
                nitems++;
            }
        }
        //after loop is done, found the index
        return current;
    }

    //How many item types are in the inventory
    public int ItemCount(){
        int n = 0;
        // This sentinel only has to differ from the first item so that the first run is counted.
        string item = "bloonarius mcBloon";//placeholder item name
        for(int i = 0; i < items.Count; i++){
            if(!(items[i] == item)){
                n++;
                item = items[i];
            }
        }

        return n;
    }

    /// <summary>
    /// Swaps two whole runs by rebuilding the list as: before run 1, run 2, between, run 1, the
    /// rest.
    /// </summary>
    public void SwitchItems(int index1, int index2){
        if(index2 < index1){
            int temp = index1;
            index1 = index2;
            index2 = temp;
        }

        if(index1 == index2){
        }else{
            List<string> itemSwap = new List<string>();
            int a = 0;

            //before index1. in-numerical order and iterate a.
            a = 0;
            int ind1 = GetRawIndex(index1);
            int ind2 = GetRawIndex(index2);
            while(a < ind1){
                itemSwap.Add(items[a]);
                a++;
            }

            //add index2.
            a = ind2;
            string runItem = GetItem(index2);
            // The bounds check stops at the end of the list when run 2 is the last run.
            while(a < items.Count && items[a] == runItem){
                itemSwap.Add(items[a]);
                a++;
            }

            //add anything in between;
            a = GetRawIndex(index1 + 1);
            // When index1 is the last run the swap is abandoned and the list stays as it was.
            if(a == -1){//index1 is already at the end and index2 comes before, return
                return;
            }
            if(!(a == ind2)){//if you haven't arrived at index2 yet,
                while(a < items.Count && a < ind2){
                    itemSwap.Add(items[a]);
                    a++;
                }
            }

            //add index1.
            a = ind1;
            runItem = GetItem(index1);
            // This has no bounds check; run 1 always comes before run 2, so a differing entry ends
            // it.
            while(items[a] == runItem){
                itemSwap.Add(items[a]);
                a++;
            }

            //add whatever's left;
            a = GetRawIndex(index2 + 1);
            if(!(a == -1)){
                while(a < items.Count){
                    itemSwap.Add(items[a]);
                    a++;
                }
            }

            // Swapping runs keeps their entries contiguous, so logical indices stay valid.
            items = itemSwap;
        }
    }
    
}
