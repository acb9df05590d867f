/*
 * Tests for the CommonLib helpers: XML round trips of SerializableDictionary, recursive directory
 * delete in isolated storage, Loger's three outputs (the log file, Trace and the phone's message
 * box) and ToObservableCollection. The tests that touch storage call TestPhone.Fresh first and
 * open the store through TestPhone.Store.
 */
using System;
using System.Diagnostics;
using System.IO;
using CommonLib;
using Xunit;

namespace HangzhouBus.Tests
{
    public class CommonLibTests
    {
        [Fact]
        public void ASerializableDictionaryRoundTripsEmptyAndWithEntries()
        {
            var empty = Localize.XmlSerialize(new SerializableDictionary<string, string>());
            // An empty dictionary must still serialize to its self-closing root element, whose
            // name XmlSerializer builds from the generic arguments, and it must read back as empty
            // rather than null.
            Assert.Contains("<SerializableDictionaryOfStringString />", empty);
            Assert.Empty(Localize.XmlDeserialize<SerializableDictionary<string, string>>(empty));

            var full = new SerializableDictionary<int, string> { { 1, "1路" }, { 21, "21路" } };
            var back = Localize.XmlDeserialize<SerializableDictionary<int, string>>(Localize.XmlSerialize(full));
            Assert.Equal(full, back);
        }

        [Fact]
        public void RmDirAllDeletesANestedTree()
        {
            TestPhone.Fresh();
            using (var isf = TestPhone.Store())
            {
                isf.CreateDirectory("old/a/b");
                // Each created stream is disposed at once, so no file in the tree is held open
                // while rmDirAll deletes it; the sibling "kept" shows the delete stays inside
                // "old".
                isf.CreateFile("old/top.txt").Dispose();
                isf.CreateFile("old/a/b/deep.txt").Dispose();
                isf.CreateDirectory("kept");
                IsolatedStorageHelper.rmDirAll("old", isf);
                Assert.False(isf.DirectoryExists("old"));
                Assert.True(isf.DirectoryExists("kept"));
            }
        }

        [Fact]
        public void LogerStartsTheFileWithOneTimedEntryAndAppendsEachOnItsOwnLine()
        {
            TestPhone.Fresh();
            Loger.writeWithFile("one");
            Loger.writeWithFile("two");
            // The call with false must write nothing, so the file holds exactly the two earlier
            // entries.
            Loger.writeWithFile(false, "off");
            using (var isf = TestPhone.Store())
            using (var reader = new StreamReader(isf.OpenFile("logs.txt", FileMode.Open)))
            {
                // Splitting on '\n' gives exactly two parts only if entries are separated by a
                // newline with none after the last one.
                var lines = reader.ReadToEnd().Split('\n');
                Assert.Equal(2, lines.Length);
                Assert.EndsWith(" -------------  one", lines[0]);
                Assert.EndsWith(" -------------  two", lines[1]);
                // The text before " -" is the entry's time stamp and must parse as a date.
                Assert.True(DateTime.TryParse(lines[0].Substring(0, lines[0].IndexOf(" -")), out _));
            }

            var output = new StringWriter();
            var listener = new TextWriterTraceListener(output);
            Trace.Listeners.Add(listener);
            Loger.printWithOutPut("Main", "started");
            // The listener is removed before the call returns so later Trace output stays out of
            // the writer, and it is flushed so all of its text has reached output.
            Trace.Listeners.Remove(listener);
            listener.Flush();
            Assert.Contains("Main : started", output.ToString());

            var screen = new StringWriter();
            WindowsPhone.Phone.Output = screen;
            // With false nothing appears on Phone.Output, so the trimmed screen holds only the
            // second message.
            Loger.showMessageBox(false, "off");
            Loger.showMessageBox("on");
            Assert.Equal("[MessageBox] on", screen.ToString().Trim());
        }

        [Fact]
        public void ToObservableCollectionGivesNullForNull()
        {
            // Null gives null rather than an empty collection or an exception, and a non-null
            // array keeps its order.
            Assert.Null(((int[])null).ToObservableCollection());
            Assert.Equal(new[] { 3, 1, 2 }, new[] { 3, 1, 2 }.ToObservableCollection());
        }
    }
}
