using System;

internal class History {
    public History() {
    }

    private static System.Collections.ArrayList al=
        new System.Collections.ArrayList();

    private static int pointer=0;

    /// <summary>
    /// Steps to the item before the current one, which is at pointer-1; at the first item the
    /// pointer stays at 1, so the first item comes back. An empty history gives null.
    /// </summary>
    internal static HistoryItem Backwards() {
        if ((pointer=pointer-1)<1) {
            pointer=Math.Min(1, al.Count);
        }
        HistoryItem
            hi;
        try {
            hi=(HistoryItem)al[pointer-1];
        }
        catch {
            hi=null;
        }
        return hi;
    }

    /// <summary>
    /// pointer is one past the last inserted item, so the current item sits at pointer-1 (clamped
    /// to 0). An empty history gives null.
    /// </summary>
    internal static HistoryItem Current() {
        int
            j=pointer-1;
        if (j<0) {
            j=0;
        }
        HistoryItem
            hi;
        try {
            hi=(HistoryItem)al[j];
        }
        catch {
            hi=null;
        }
        return hi;
    }

    /// <summary>
    /// Steps to the item after the current one; at the last item the pointer stays at al.Count, so
    /// the last item comes back. An empty history gives null.
    /// </summary>
    internal static HistoryItem Forwards() {
        if ((pointer=pointer+1)>al.Count) {
            pointer=al.Count;
        }
        HistoryItem
            hi;
        try {
            hi=(HistoryItem)al[pointer-1];
        }
        catch {
            hi=null;
        }
        return hi;
    }

    /// <summary>
    /// Inserts after the current item rather than appending, so items ahead of the pointer stay in
    /// the list and shift up by one; the new item becomes the current one.
    /// </summary>
    internal static void Insert(HistoryItem hi) {
        al.Insert(pointer, hi);
        pointer++;
    }
}

internal class HistoryItem {
    internal System.Collections.ArrayList al;
    internal bool album;
    internal bool cover;
    internal string fullPath;
    internal uint rows;

    internal HistoryItem(
                 bool album,
                 bool cover,
                 uint rows,
                 System.Collections.ArrayList al,
                 string fullPath
    ) {
        // cover only has meaning for an album, so it is forced to false otherwise.
        if (!album) {
            cover = false;
        }
        this.al = al;
        this.album = album;
        this.fullPath = fullPath;
        this.cover = cover;
        this.rows = rows;
    }
}
