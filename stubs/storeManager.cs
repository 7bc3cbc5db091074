// Stand-in for the storeManager plug-in that opens the App Store page of a product: prints the id.
using System;

public static class storeManager
{
    public static void showStoreWithProduct(string productId)
    {
        Console.WriteLine("App Store page: " + productId);
    }
}
