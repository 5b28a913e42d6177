/*
 * SaveHandler is checked to write an AccountInformation to its path with ".enc" appended, with the
 * plain amount absent from that text, and ReadFromFile on the same path to restore the test group,
 * level, amounts and resource types in order. The assembly attribute turns off parallel tests,
 * because Play keeps the game's state and its server in static fields.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class SaveTests
{
    [Fact]
    public void AccountWrittenBySaveHandlerReadsBackFromTheEncryptedFile()
    {
        // A random folder keeps earlier runs' files out of the way.
        string path = Path.Combine(Path.GetTempPath(), "savetest-" + Path.GetRandomFileName(), "accountInformation.xml");
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        var account = new AccountInformation { testGroup = "b", level = 4 };
        account.resources.Add(new Resource(ResourceReward.ResourceType.Currency, 1234));
        account.resources.Add(new Resource(ResourceReward.ResourceType.Premium, 7));

        SaveHandler.WriteToFile(account, path);

        Assert.True(File.Exists(path + ".enc"));
        Assert.DoesNotContain("1234", File.ReadAllText(path + ".enc"));
        AccountInformation read = SaveHandler.ReadFromFile<AccountInformation>(path);
        Assert.Equal("b", read.testGroup);
        Assert.Equal(4, read.level);
        Assert.Equal(new List<int> { 1234, 7 }, read.resources.ConvertAll(r => r.amount));
        Assert.Equal(ResourceReward.ResourceType.Premium, read.resources[1].resourceType);
    }
}
