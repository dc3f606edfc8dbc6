/*
 * Save header fields, all kept as strings except the IsFreeLimit flag, which CloudLoadFile parses.
 */
using System;

namespace Assets.A.Module.Cloud
{
    public class DHeader
    {
        public string Platform;

        public string Version;

        public string Name;

        public string StoryName;

        public string SaveTime;

        public bool IsFreeLimit;
    }
}
