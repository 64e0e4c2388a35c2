using System;

/// <summary>
/// Fields are public and mutable, and each larger tuple inherits the smaller one's items.
/// </summary>
public class Tuple<T>
{
    // One of the items in this tuple.
    public T Item;
}

public class Tuple<T, T1> : Tuple<T>
{
    // One of the items in this tuple.
    public T1 Item1;
}

public class Tuple<T, T1, T2> : Tuple<T, T1>
{
    // One of the items in this tuple.
    public T2 Item2;
}
