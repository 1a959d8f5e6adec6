using UnityEngine;

public class RecieverFrequency
{
    public static RecieverFrequency[] AllFrequencies = new RecieverFrequency[]
    {
        new RecieverFrequency(ChunkPointType.Landmark_RadioTower),
        new RecieverFrequency(ChunkPointType.Landmark_Vasagatan),
        new RecieverFrequency(ChunkPointType.Landmark_Balboa),
        new RecieverFrequency(ChunkPointType.Landmark_CaravanIsland),
        new RecieverFrequency(ChunkPointType.Landmark_Tangaroa)
    };

    public ChunkPointType chunkPointType;

    public int[] numbers;

    static RecieverFrequency()
    {
        DoubleCheckDuplicateFrequencies();
    }

    public RecieverFrequency(ChunkPointType chunkPointType)
    {
        this.chunkPointType = chunkPointType;
        GenerateNumbers();
    }

    private void GenerateNumbers()
    {
        numbers = new int[3];
        for (int i = 0; i < numbers.Length; i++)
        {
            numbers[i] = Random.Range(0, 10);
        }
    }

    public bool Matches(int[] frequencyNumbers)
    {
        if (frequencyNumbers == null || frequencyNumbers.Length != numbers.Length)
        {
            return false;
        }
        for (int i = 0; i < numbers.Length; i++)
        {
            if (numbers[i] != frequencyNumbers[i])
            {
                return false;
            }
        }
        return true;
    }

    public static void DoubleCheckDuplicateFrequencies()
    {
        for (int i = 0; i < AllFrequencies.Length; i++)
        {
            for (int j = 0; j < i; j++)
            {
                if (AllFrequencies[i].Matches(AllFrequencies[j].numbers))
                {
                    AllFrequencies[i].GenerateNumbers();
                    j = -1;
                }
            }
        }
    }

    public override string ToString()
    {
        return string.Join(string.Empty, numbers);
    }
}
