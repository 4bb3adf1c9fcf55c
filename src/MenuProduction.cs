/*
 * Builds the production panel by totalling resource flows over every built slot in Core.slots and
 * showing current stock against capacity. Set reads shared Core state on each call and writes the
 * labels and fill bars directly, so it must be called again whenever those values change.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MenuProduction : MonoBehaviour
{
    /// <summary>
    /// txtValue0 through txtValue4 show signed rates, txtStorage0 through txtStorage2 show
    /// "stock/capacity", and imgStorage0 through imgStorage2 show the matching fill bars.
    /// </summary>
    public Text txtValue0;
    public Text txtValue1;
    public Text txtValue2;
    public Text txtValue3;
    public Text txtValue4;
    public Text txtStorage0;
    public Text txtStorage1;
    public Text txtStorage2;
    public Image imgStorage0;
    public Image imgStorage1;
    public Image imgStorage2;

    public void Set()
    {
        // The "+#;-#;0" format has separate sections for positive, negative and zero values, so 5
        // shows as "+5", -3 as "-3" and 0 as "0". Every slot with the drone station id must
        // actually be a Modules.DroneControlStation, or Cast throws.
        txtValue0.text = Core.slots.Where(x => x.id == Settings.ID_DRONE_STATION && x.level > 0).Cast<Modules.DroneControlStation>().Select(x => x.Production).Sum().ToString("+#;-#;0");
        txtValue1.text = Core.slots.Where(x => x.PanteniteOreConsumption < 0 && x.level > 0).Select(x => x.PanteniteOreConsumption).Sum().ToString("+#;-#;0");
        txtValue2.text = Core.slots.Where(x => x.PanteniteConsumption > 0 && x.level > 0).Select(x => x.PanteniteConsumption).Sum().ToString("+#;-#;0");
        txtValue3.text = Core.slots.Where(x => x.PanteniteConsumption < 0 && x.level > 0).Select(x => x.PanteniteConsumption).Sum().ToString("+#;-#;0");
        txtValue4.text = Core.componentGen.ToString("+#;-#;0");

        txtStorage0.text = Core.panteniteOre + "/" + Core.panteniteOreStorage;
        txtStorage1.text = Core.pantenite + "/" + Core.panteniteStorage;
        txtStorage2.text = Core.component + "/" + Core.componentStorage;

        // The float cast forces real division, so 30 ore in 120 storage gives a fill of 0.25
        // rather than integer 0.
        imgStorage0.fillAmount = (float)Core.panteniteOre / Core.panteniteOreStorage;
        imgStorage1.fillAmount = (float)Core.pantenite / Core.panteniteStorage;
        imgStorage2.fillAmount = (float)Core.component / Core.componentStorage;
    }
}
