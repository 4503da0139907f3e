using UnityEngine;

/// <summary>
/// Purchase codes come in three parallel sets, suffixed _Y, _L and _D, covering the same six
/// purchase points; the fields are public and can be reassigned.
/// </summary>
public class PayCode 
{
    private static bool switchOnPay = false;
    public static bool SwitchOnPay
    {
        get
        {
          // Payment counts as on only when the private switch and ServerManager.isObsaLiaPlatform
          // are both true.
          return switchOnPay && ServerManager.isObsaLiaPlatform;
        }
    }

    //体力支付
    public static string EnergyRefillDialog_Y = "001";

    //解锁新桥;
    public static string SectionUnLockDialogController_Y = "001";

    //伙伴 快速满星
    public static string AllyManagementUiControl_FastStarUp_Y = "001";

    //伙伴  快速到当前主角等级；
    public static string AllyManagementUiControl_FasLevelUp_Y = "001";

    //复活
    public static string ReviveTsUIController_Y = "001";

    //复活 三星
    public static string ReviveTsUIController_Up_Y = "002";


    //体力支付 
    public static string EnergyRefillDialog_L = "001";

    //解锁新桥 
    public static string SectionUnLockDialogController_L = "001";

    //伙伴 快速满星
    public static string AllyManagementUiControl_FastStarUp_L = "001";

    //伙伴  快速到当前主角等级；
    public static string AllyManagementUiControl_FasLevelUp_L = "001";

    //复活
    public static string ReviveTsUIController_L = "001";

    //复活 三星
    public static string ReviveTsUIController_Up_L = "002";


    //体力支付 
    public static string EnergyRefillDialog_D = "001";

    //解锁新桥 
    public static string SectionUnLockDialogController_D = "001";

    //伙伴 快速满星
    public static string AllyManagementUiControl_FastStarUp_D = "001";

    //伙伴  快速到当前主角等级；
    public static string AllyManagementUiControl_FasLevelUp_D = "001";

    //复活
    public static string ReviveTsUIController_D = "001";

    //复活 三星
    public static string ReviveTsUIController_Up_D = "002";

    

    
}
