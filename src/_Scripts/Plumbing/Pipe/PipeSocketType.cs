public enum PipeSocketType
{
	Input_Fuel,
	Output_Fuel,
	Input_Water,
	Output_Water
}
