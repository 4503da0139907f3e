using UnityEngine;

public class PigsyVisual : UnitVisual {

    BaoziController baoziCtrl;

	// Use this for initialization
	void Start () {
        base.Start();
        baoziCtrl = GetComponent<IsoRenderer>().RenderObj.GetComponent<BaoziController>();
	}
	
	// Update is called once per frame
	void Update () {
        base.Update();

        // While "eat" plays only baozi 0 is shown; -1 matches no index, so all are hidden.
        if (isoAnim.IsPlaying("eat"))
        {
            baoziCtrl.Show(0);
        }
        else
        {
            baoziCtrl.Show(-1);
        }
	}
}
