/// <summary>
/// Lists named GUI states; Between comes first, so it is zero and the default value of the enum.
/// </summary>
public enum WhichGuiIsOpen
{
    Between,
    Main_Gui,
    Game_Gui,  
    Shop_Gui,
    TimeWarp_Gui,
    Boost_Gui,
    Quests_Gui,
    OfflineEarnings_Gui,
    Spin_Gui,
    ExtraGift,
    InApp_Gui,
    Career_Gui,
    Leaderboard_Gui,
    ChangeName_Gui,
    MachineUpgrade_Gui,
    LevelUp_Gui,
    Vip_Gui,
    Reward_Gui
}
