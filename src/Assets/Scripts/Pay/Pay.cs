/*
 * Records the outcome of in-app purchases in the game's extended variables. Each callback turns a
 * result string into a status of 1 for success or -1 for failure and writes it to the ex var whose
 * index is held in g_iPayVarID. It then resets that index to -1, the status to 0 and OVal.bBuying
 * to false.
 */
using UnityEngine;
using System;

public class Pay : MonoBehaviour
{
    public int g_iPayStatus;
    public int g_iPayVarID = -1;

    public void iOSBuyCallBack(string flag)
    {
        if (flag.Equals("success"))
        {
            OVal.print(">>> IEM : IAP Succeed!");
            g_iPayStatus = 1;
        }
        else
        {
            OVal.print(">>> IEM : IAP Faled!");
            g_iPayStatus = -1;
        }
        OVal.print(">>> IEM, IIF : g_iPayStatus = " + g_iPayStatus + ", g_iPayVarID = " + g_iPayVarID);
        // With no pending variable index, the status is kept and OVal.bBuying stays set; the reset
        // below runs only after a write.
        if (g_iPayVarID == -1)
        {
            return;
        }
        OVal.system.varsEx.SetExVar(g_iPayVarID, g_iPayStatus);
        g_iPayVarID = -1;
        g_iPayStatus = 0;
        OVal.bBuying = false;
    }

    public void iOSResumeBuyCallBack(string flag)
    {
        if (flag == "-1")
        {
            g_iPayStatus = -1;
        }
        else
        {
            if (flag != string.Empty)
            {
                // Each comma-separated id found in OVal.hashExVar sets its mapped ex var to 1, so
                // "a,b" marks two variables when both are known. An empty string skips this loop
                // but still counts as success.
                foreach (string item in flag.Split(new char[] { ',' }))
                {
                    if (OVal.hashExVar.Contains(item))
                    {
                        int varIndex = Convert.ToInt32(OVal.hashExVar[item].ToString());
                        OVal.system.varsEx.SetExVar(varIndex, 1);
                        OVal.print(">>> IEM : Resume Buy, Item[" + item + "] Resume Buy, Ex Var Idx = " + varIndex);
                    }
                    else
                    {
                        OVal.print(">>> IEM : Resume Buy, Item[" + item + "] No Found ! It Might Be An Old Version Pay Item......");
                    }
                }
            }
            g_iPayStatus = 1;
        }
        OVal.print(">>> IEM : Resume Buy Completed !");
        OVal.system.varsEx.SetExVar(g_iPayVarID, g_iPayStatus);
        OVal.print(">>> IEM : SetExVar Completed !");
        g_iPayVarID = -1;
        g_iPayStatus = 0;
        OVal.bBuying = false;
    }
}
