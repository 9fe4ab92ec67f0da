/*
 * Serializable wrapper for JsonUtility that holds a version, a name and an array of elements of
 * type T.
 */
using System;

[Serializable]
public class GeneralJsonFrame<T>
{
    public string version;
    public string name;
    public T[] elements;
}
