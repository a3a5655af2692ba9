/*
 * Declares the shared core of the SROptions options class. Attribute types attach a numeric range,
 * a step, a sort priority or a display name to its members, and one static instance is reachable
 * through Current. A PropertyChanged event is raised by calling OnPropertyChanged with the
 * property's name.
 */
using SRF;
using System;
using System.ComponentModel;
using UnityEngine;

public delegate void SROptionsPropertyChanged(SROptions sender, string propertyName);

public partial class SROptions
{
    /// <summary>
    /// AllowMultiple is false, so a property carries at most one range.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Min;
        public readonly double Max;
        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;
        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    /// <summary>
    /// Created once during type initialization, so every reader of Current gets this same object,
    /// and cached state on it is shared.
    /// </summary>
    private static readonly SROptions _current = new SROptions();
    public static SROptions Current { get { return _current; } }

    public event SROptionsPropertyChanged PropertyChanged;

    /// <summary>
    /// Does nothing when no handler is subscribed; setters must call it themselves, because nothing
    /// raises it automatically.
    /// </summary>
    public void OnPropertyChanged(string propertyName)
    {
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }
}
