/*
 * Tests Storage: saved text reads back with its line breaks gone, and loading an unsaved name
 * throws.
 */
using System;
using System.IO.IsolatedStorage;
using Construction;
using Xunit;

namespace Tests
{
    public class StorageTests
    {
        [Fact]
        public void LoadDataReadsBackWhatSaveDataWroteWithoutLineBreaks()
        {
            Storage.SaveData("1|00:01:05#\r\n2|00:00:30#", "StorageTests.txt");

            Assert.Equal("1|00:01:05#2|00:00:30#", Storage.LoadData("StorageTests.txt"));
        }

        [Fact]
        public void LoadDataOfAMissingFileThrows()
        {
            // The Guid makes the name unique, so no earlier run's file exists.
            Assert.ThrowsAny<Exception>(() => Storage.LoadData("NoSuchFile" + Guid.NewGuid() + ".txt"));
        }
    }
}
