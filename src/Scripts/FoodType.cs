public enum FoodType
{
    None,
    Food,
    Cookable,
    Fresh,
    SaltWater
}
