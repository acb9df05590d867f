/*
 * Defines two through kinds, numbered from 1: Single is 1 and Double is 2.
 */
using System;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Controls;

namespace HangzhouBus.Common
{
    public enum ThroughType
    {
        Single=1,
        Double,
    }
}
