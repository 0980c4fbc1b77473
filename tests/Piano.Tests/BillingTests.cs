/*
 * Tests the in-app purchase path: a Buy through the IAP singleton must come back through
 * IAP.OnFailed as unpaid and be logged, and a product the test marks paid must raise
 * IAP.OnPurchased with an item from the listed purchasables.
 */
using Host;
using Torvotor.IAP;
using Xunit;

namespace Piano.Tests
{
    public class BillingTests
    {
        [Fact]
        public void APurchaseThroughIAPFailsAsUnpaid()
        {
            Game game = GameStartTests.NewGame();
            Unibill.PurchaseFailedEvent failed = null;
            bool purchased = false;
            IAP.OnFailed = e => failed = e;
            IAP.OnPurchased = e => purchased = true;

            IAP.Instance.Buy("pl.torvotor.pianobach.disableads");

            Assert.True(IAP.IsIAPReady);
            Assert.Equal("pl.torvotor.pianobach.disableads", failed.PurchasedItem.Id);
            Assert.False(purchased);
            Assert.Contains("Unibill: purchase of pl.torvotor.pianobach.disableads failed: unpaid", game.Lines);
            // These handlers are static, so they are cleared here to keep this test's lambdas out
            // of later tests.
            IAP.OnFailed = null; IAP.OnPurchased = null;
        }

        [Fact]
        public void AProductMarkedPaidByTheTestRaisesOnPurchasedWithThatItem()
        {
            GameStartTests.NewGame();
            Unibill.PurchaseEvent bought = null;
            IAP.OnPurchased = e => bought = e;
            PurchasableItem[] items = IAP.Instance.AllPurchasableItems;

            Unibiller.MarkPaidByTest("pl.torvotor.pianobach.notes3000");

            Assert.Equal("pl.torvotor.pianobach.notes3000", bought.PurchasedItem.Id);
            Assert.Contains(bought.PurchasedItem, items);
            IAP.OnPurchased = null;
        }
    }
}
