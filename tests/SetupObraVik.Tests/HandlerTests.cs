/*
 * Builds a three-level folder tree in a random temp folder and checks that Counter adds every
 * file's length: 1000 + 300 + 25 = 1325.
 */
using System.IO;
using SetupObraVik.Services;
using Xunit;

namespace SetupObraVik.Tests
{
    public class HandlerTests
    {
        [Fact]
        public void Counter_AddsTheBytesOfAllFilesInSubfolders()
        {
            string root = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(root, "bin", "data"));
            File.WriteAllBytes(Path.Combine(root, "ObraVik.exe"), new byte[1000]);
            File.WriteAllBytes(Path.Combine(root, "bin", "a.dll"), new byte[300]);
            File.WriteAllBytes(Path.Combine(root, "bin", "data", "b.dat"), new byte[25]);
            try
            {
                Assert.Equal(1325, new Handler().Counter(root));
            }
            finally
            {
                // Deleting recursively in finally removes the tree even when the assertion fails.
                Directory.Delete(root, true);
            }
        }
    }
}
