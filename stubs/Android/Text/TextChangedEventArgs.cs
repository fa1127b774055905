// Stands in for Android.Text.TextChangedEventArgs (Mono.Android): the arguments of TextView.TextChanged.
// Created by the core part of the stand-in (TextView raises it).
using System;
using System.Collections.Generic;

namespace Android.Text
{
    /// <summary>
    /// Says that count characters at start replaced before old characters.
    /// </summary>
    public partial class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
            Start = start;
            BeforeCount = before;
            AfterCount = after;
        }

        public IEnumerable<char> Text { get; }

        public int Start { get; }

        public int BeforeCount { get; }

        public int AfterCount { get; }
    }
}
