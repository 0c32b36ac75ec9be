/*
 * Each construction of a T overwrites the static instance, so it holds the most recently
 * constructed object.
 */
using System;

[Serializable]
public abstract class SingletonParam<T> where T:SingletonParam<T>
{
    public SingletonParam()
    {
        instance = this as T;
    }

    public static T instance { get; private set; }
}
