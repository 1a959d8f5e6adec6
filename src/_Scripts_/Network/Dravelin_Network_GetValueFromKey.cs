public partial class Dravelin_Network
{
    private static int GetValueFromKey(string argument, string key)
    {
        int value;
        return int.TryParse(argument.Substring(key.Length), out value) ? value : -1;
    }
}
