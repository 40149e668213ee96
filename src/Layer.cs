/*
 * A named, serializable group of items that draws its visible items in list order, but only while
 * the layer itself is visible.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using System.Xml.Serialization;


namespace CatapultAttack_Win;

public class Layer
{
    [XmlAttribute]
    public string Name;
    [XmlAttribute]
    public bool Visible;
    public List<Item> Items;


    public Vector2 ScrollSpeed;

    public Layer()
    {
        Items = new List<Item>();
        // Set here so a layer keeps a scroll speed of one on each axis unless serialized data
        // supplies one.
        ScrollSpeed = Vector2.One;
    }

    //Get Item in layer by name
    public Item getItemByName(string name)
    {
        foreach(var item in Items)
        {
            // Returns the first item whose Name matches; null when none does.
            if(item.Name == name)
                return item;
        }
        return null;
    }

    //Draws all items in the layer
    public void draw()
    {
        if(!Visible)
            return;
        foreach(var item in Items)
        {
            if(item.Visible)
                item.draw();
        }
    }
}
