/*
 * Plain data for one EX record: its text, length, save time and two flags.
 */
using System.Security.Cryptography;
using UnityEngine;

namespace Assets.A.Module.Cloud
{
    public class DEXData
    {
        public int exLength;

        public long saveTime;

        public bool isLimitFree;

        public bool isNew;

        public string exString;
    }
}
