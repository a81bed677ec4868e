/*
 * Records one checkout: whether working folders are used, the machine name, and a UTC timestamp
 * taken at construction. It also holds a list of checked-out files that starts empty and that
 * callers can add to through the public getter.
 */
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductServices
{
    public class CheckOutInfo
    {
        public CheckOutInfo(bool useWorkingFolders, string checkoutMachine)
        {
            UseWorkingFoldersForCheckout = useWorkingFolders;
            CheckoutMachine = checkoutMachine;
            CheckedOutFiles = new List<CheckedOutFileInfo>();
            CheckoutTime = DateTime.UtcNow;
        }

        public List<CheckedOutFileInfo> CheckedOutFiles { get; private set; }
        public bool UseWorkingFoldersForCheckout { get; private set; }
        public string CheckoutMachine { get; private set; }
        public DateTime CheckoutTime { get; private set; }
    }
}
