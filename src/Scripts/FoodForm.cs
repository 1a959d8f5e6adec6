public enum FoodForm
{
    Solid,
    Fluid
}
