/*
 * Names the sound-effect clips, one member per clip, with implicit values counting up from Click
 * at 0 in declared order.
 */
namespace Lorlara {
    /// <summary>
    /// Because values follow position, inserting or reordering a member changes the number of every
    /// member after it, while appending at the end keeps existing numbers.
    /// </summary>
    public enum FxClips {
        Click,
        Click_Back,
        ProgressWork,
        Tab_Open,
        Tab_Close,
        Work_Dye,
        Work_Knit,
        Work_Qa,
        Work_Research,
        ThrowItem,
        CatchItem,
        CustomerEnter,
        SaleComplete,
        LevelUp_Item,
        LevelUp_Brother,
        LevelUp_Dad,
        LevelUp_Mc,
        LevelUp_Grandad,
        LevelUp_Gran,
        LevelUp_Mum,
        LevelUp_Global,
        Select_Dad,
        Select_Mc,
        Select_Grandad,
        Select_Gran,
        Select_Brother,
        Select_Mother,
        Sheep_Bleat,
        Sheep_Eat,
        Sheep_GrowWool,
        ResearchComplete,
        Work_Spin,
        Sheep_Cut,
        Customer_Talk,
        Footstep1,
        Footstep2,
        Footstep3,
        BirdFly,
        BirdNest,
        DogBark,
        FoostepStop1,
        FootstepStop2
    }
}
