using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
public class ScratchUpgradeCheck : PlayerTest
{
    readonly ITestOutputHelper o;
    public ScratchUpgradeCheck(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Check()
    {
        var h = UpgradeTemplateHolder.instance;
        foreach (UpgradeType t in Enum.GetValues(typeof(UpgradeType)))
        {
            UpgradeBase u = null;
            try { u = h.GetUpgrade(t); } catch (Exception e) { o.WriteLine(t + " MISSING " + e.GetType().Name); continue; }
            int amounts = u is UpgradeWithFloat f ? (f.amountPrTier?.Length ?? -1) : u is UpgradeWithInt i ? (i.amountPrTier?.Length ?? -1) : -2;
            string amt = u is UpgradeWithFloat ff ? string.Join(",", ff.amountPrTier) : u is UpgradeWithInt ii ? string.Join(",", ii.amountPrTier) : "";
            o.WriteLine($"{t} {u.GetType().Name} type={u.type} max={u.maxTier} prices={string.Join(",", u.pricePrTier)} amounts={amounts}:{amt} tower={u is TowerUpgrade} tip={SmartLocalization.LanguageManager.Instance.GetTextValue("Tooltip." + u.tooltip)} {(t.ToUpgrade())}");
            try { u.GetTooltip(u.maxTier - 1); } catch (Exception e) { o.WriteLine("   tooltip throws " + e.GetType().Name); }
        }
    }
}
