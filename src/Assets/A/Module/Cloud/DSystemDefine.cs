/*
 * Saved system variables and strings, each split from pipe-separated text.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;

namespace Assets.A.Module.Cloud
{
    public class DSystemDefine
    {
        public string[] Vars;

        public string[] String;
    }
}
