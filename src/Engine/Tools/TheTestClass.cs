/*
 * Test runs the private helper inside a try block and sends any exception to Debug.LogException
 * instead of letting it propagate.
 */
using UnityEngine;
using Fabric;
using Priravia.Engine.Core;
using Priravia.Timers;

namespace Priravia.Engine.Tools
{
    public class TheTestClass
    {
        public static void Test()
        {
            try
            {
                TestShitHere();
            }
            catch (System.Exception exc)
            {
                Debug.LogException(exc);
            }
        }

        private static void TestShitHere()
        {
        }
    }
}
