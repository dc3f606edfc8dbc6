/*
 * Groups every section of one save frame, from header to replay, with the frame's index.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Assets.A.Module.Cloud
{
    public class FrameInfo
    {
        public DHeader Header;

        public DLogic Logic;

        public DCanvas Canvas;

        public DMusic Music;

        public DThumbnail Thumbnail;

        public DSystemDefine SystemDefine;

        public DGameReplay RePlay;

        public int index;
    }
}
