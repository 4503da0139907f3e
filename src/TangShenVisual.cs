using UnityEngine;

public class TangShenVisual : UnitVisual
{
    LutosController lutosCtrl;
    // Use this for initialization
    void Start()
    {
        base.Start();
        lutosCtrl = GetComponent<IsoRenderer>().RenderObj.GetComponent<LutosController>();
    }

    // Update is called once per frame
    void Update()
    {
        base.Update();
        // MP is truncated toward zero before being passed as the index.
        lutosCtrl.Show((int)unit.MP);
    }
}
