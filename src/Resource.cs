/*
 * Serializable amount pairing a Types value with a Count. Capacity, Cell and Worker count as
 * service resources, which the house keeps out of backpacks, and ToString gives e.g. Gem - 4.
 */
using System;

[Serializable]
public class Resource
{
    public enum Types
    {
        Bread,
        Cheese,
        Cloth,
        Clover,
        Coin,
        Flour,
        Gem,
        GemRough,
        Jewelry,
        Milk,
        Wheat,
        Wool,
        Yarn,
        Water,
        Worker,
        Capacity,        
        Cell
    }

    public Types Type;
    public int Count;

    public Resource(Types type, int count)
    {
        Type = type;
        Count = count;
    }

    public override string ToString()
    {
        return $"{Type} - {Count}";
    }

    public bool IsServiceResource()
    {
        return (Type == Types.Capacity || Type == Types.Cell || Type == Types.Worker);
    }
}
