/*
 * Singleton that holds the shared list of lines GlLineRenderer draws. A line stays drawn until the
 * same reference is removed, and a line added twice is drawn twice.
 */
using System.Collections.Generic;
using UnityEngine;

public class GlLineServer : SingletonMonoBehaviour<GlLineServer>
{
    private List<GlLine> lineList = new List<GlLine>();

    public List<GlLine> Lines
    {
        get { return lineList; }
    }

    public void AddLine(GlLine line)
    {
        lineList.Add(line);
    }

    public void RemoveLine(GlLine line)
    {
        if (line != null)
        {
            lineList.Remove(line);
        }
    }
}
