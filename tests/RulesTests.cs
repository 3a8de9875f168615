/*
 * Exercises AppConfig, Article, ArticleObject, HttpUtils and Subjects directly, with no window and
 * no server. Each test starts from TestSupport's fresh save folder and rewritten app.config, and
 * Subjects.Instance is cleared beforehand, so a test sees only what it writes itself. Most tests
 * first put files on disk, through AppConfig.saveConfig, Article.save (via SaveArticle) or
 * writeReSignTime. They then read those files back through a second object or a static loader, so
 * each value checked has made a trip through the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace PelriRia.Tests
{
    /// <summary>
    /// The rules that the jobs rest on, through src/'s own classes.
    /// </summary>
    public class RulesTests : TestSupport
    {
        [Fact]
        public void SettingsAreWrittenToAppConfigAndMissingKeysHaveDefaults()
        {
            // Removing the file that the TestSupport constructor wrote makes AppConfig use its
            // built-in values, which the asserts below pin down.
            File.Delete(ConfigFile);
            AppConfig appConfig = new AppConfig();
            Assert.False(appConfig.isConfigFileExist);
            Assert.Equal(30, appConfig.getListdays());
            Assert.Equal(3, appConfig.getDowndays());
            Assert.Equal(14, appConfig.getFontsize());
            Assert.True(appConfig.isBig5());
            Assert.True(appConfig.isAutoDown);
            Assert.True(appConfig.isAutoDelete);
            // A key that the file lacks reads as 0 through GetIntSetting.
            Assert.Equal(0, appConfig.GetIntSetting("waiting"));

            appConfig.setUrl(serverUrl);
            appConfig.setListdays("7");
            appConfig.setLangGbk();
            appConfig.setValue("autodown", "false");
            appConfig.setValue("waiting", "15");
            appConfig.setValue("login", "true");
            appConfig.saveConfig();

            // A second AppConfig reads the saved file again, so each check here covers saveConfig
            // as well as the setter. The null for "login" shows that this key does not survive the
            // save, while "waiting" does and reads back as 15.
            AppConfig reread = new AppConfig();
            Assert.True(reread.isConfigFileExist);
            Assert.Equal(serverUrl, reread.getUrl());
            Assert.Equal(7, reread.getListdays());
            Assert.False(reread.isBig5());
            Assert.False(reread.isAutoDown);
            Assert.Equal(15, reread.GetIntSetting("waiting"));
            Assert.Null(reread.getValue("login"));
        }

        [Fact]
        public void LogAppendsTodaysFileAndKeepsTheTenNewest()
        {
            AppConfig appConfig = new AppConfig();
            // The folder is emptied first so that the file count below is exact.
            foreach (string log in Directory.GetFiles(appConfig.getLogPath())) File.Delete(log);
            // Writes twelve old logs, one to twelve days back. With today's file that makes
            // thirteen, and the log call trims them to the ten newest: today plus days -1 to -9,
            // which is Range(0,10) shifted by -9.
            for (int i = 1; i <= 12; i++)
                File.WriteAllText(Path.Combine(appConfig.getLogPath(), DateTime.Now.AddDays(-i).ToString("yyyyMMdd") + ".log"), "old");

            appConfig.log("first line");
            appConfig.log("second line");

            // The yyyyMMdd names sort as text in date order, so OrderBy gives oldest first.
            string[] logs = Directory.GetFiles(appConfig.getLogPath(), "*.log").Select(Path.GetFileName).OrderBy(f => f).ToArray();
            Assert.Equal(Enumerable.Range(0, 10).Select(i => DateTime.Now.AddDays(i - 9).ToString("yyyyMMdd") + ".log"), logs);
            string[] lines = File.ReadAllLines(Path.Combine(appConfig.getLogPath(), DateTime.Now.ToString("yyyyMMdd") + ".log"));
            // Both calls append to the same dated file. Each line starts with a space, then a
            // bracketed timestamp, then the message.
            Assert.Equal(2, lines.Length);
            Assert.Matches(@"^ \[\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\] first line$", lines[0]);
        }

        [Fact]
        public void ArticleIsSavedLoadedAndDeleted()
        {
            // docid 42 gets signcode "SC42", so the files are named SC42_42 with a .ok marker
            // beside the .xml. The picture flag sets typeid 1 and picfilename "picture_42.jpg".
            Article saved = SaveArticle(today, 42, "標題", "港聞", 1, true);
            string xml = Path.Combine(savePath, today, "SC42_42.xml");
            Assert.True(File.Exists(Path.ChangeExtension(xml, ".ok")));

            Article loaded = new Article(null);
            Assert.True(loaded.load(today, "42", "SC42"));
            // The fields are compared as two arrays so that a single assert reports every field
            // that differs.
            Assert.Equal(new object[] { "標題", "港聞", 1, 1, saved.signtime, today, "picture_42.jpg", saved.img },
                new object[] { loaded.title, loaded.columnname, loaded.columnid, loaded.typeid, loaded.signtime, loaded.datetime, loaded.picfilename, loaded.img });
            Assert.Equal(Path.Combine(savePath, today), loaded.dir);

            // delete removes both the .xml and the .ok, after which a fresh load returns false.
            Assert.True(loaded.delete(today, 42));
            Assert.False(File.Exists(xml));
            Assert.False(File.Exists(Path.ChangeExtension(xml, ".ok")));
            Assert.False(new Article(null).load(today, "42", "SC42"));
        }

        [Fact]
        public void LastSignTimeAndResignRecordAreReadBack()
        {
            // The write fails while the day folder is missing. The read gives "" without the
            // folder and also before any write.
            Assert.False(Article.writeLastSignTime(today, "2026-12-14 09:15"));
            Assert.Equal("", Article.getLastSignTime(today));
            Directory.CreateDirectory(Path.Combine(savePath, today));
            Assert.Equal("", Article.getLastSignTime(today));
            Assert.True(Article.writeLastSignTime(today, "2026-12-14 09:15"));
            Assert.Equal("2026-12-14 09:15", Article.getLastSignTime(today));
            // A value holding only a date is written, since the call returns true, but it reads
            // back as "". getLastSignTime returns only a date-and-time value.
            Assert.True(Article.writeLastSignTime(today, "2026-12-14"));
            Assert.Equal("", Article.getLastSignTime(today));

            // The record file follows the signcode_docid_resign.dat pattern.
            string record = Path.Combine(savePath, today, "SC1_1_resign.dat");
            ArticleObject written = new ArticleObject();
            // optype comes from the object itself, while docid, outputnum and signtime come from
            // the arguments. read parses docid back into the int 1.
            written.optype = 2;
            Assert.True(written.writeReSignTime(record, "1", "N1", "2026-12-14 11:40"));
            ArticleObject read = new ArticleObject();
            Assert.True(read.read(record));
            Assert.Equal(new object[] { 1, "N1", "2026-12-14 11:40", 2 }, new object[] { read.docid, read.outputnum, read.signtime, read.optype });
            Assert.False(new ArticleObject().read(record + ".missing"));
        }

        [Fact]
        public void ArticleListIsFilteredByTypeAndByColumnNameOrId()
        {
            // Article 1 is text in column 1, article 2 is a picture in column 2, and article 3 is
            // text whose column name is unknown but whose columnid is 2.
            SaveArticle(today, 1, "文字一", "港聞", 1, false);
            SaveArticle(today, 2, "圖片二", "國際", 2, true);
            SaveArticle(today, 3, "文字三", "舊欄目", 2, false);
            // Maps the column name to id "2", so filtering by that name also matches article 3 by
            // its id. For that name the combined type gives {3, 2}.
            Subjects.Instance["國際"] = "2";
            Func<string, string, int[]> ids = (column, type) => HttpUtils.loadArticleList(today, column, type).Select(a => a.docid).ToArray();

            // SaveArticle gives sign times 08:01 to 08:03 by docid, and the list comes back in
            // descending order: 3, 2, 1.
            Assert.Equal(new[] { 3, 2, 1 }, ids("", "圖文"));
            Assert.Equal(new[] { 3, 1 }, ids("", "文字"));
            Assert.Equal(new[] { 2 }, ids("", "圖片"));
            Assert.Equal(new[] { 1 }, ids("港聞", "圖文"));
            Assert.Equal(new[] { 3, 2 }, ids("國際", "圖文"));
            Assert.Equal(new[] { 3 }, ids("國際", "文字"));
            Assert.Empty(ids("", "其他"));
            // A day that has no folder gives an empty list.
            Assert.Empty(HttpUtils.loadArticleList(Day(1), "", "圖文"));
            // loadDocids returns string ids in no asserted order, hence the OrderBy.
            Assert.Equal(new[] { "1", "2", "3" }, HttpUtils.loadDocids(today).OrderBy(d => d));
        }

        [Fact]
        public void DaysAreListedConvertedAndOldFoldersFound()
        {
            // loadDateTime lists each day from the given one up to today, oldest first.
            Assert.Equal(new List<string> { Day(2), Day(1), today }, HttpUtils.loadDateTime(Day(2)));
            Assert.Equal(new List<string> { today }, HttpUtils.loadDateTime(today));
            // With folders 0, 5, 6 and 40 days old, a limit of 5 returns only 6 and 40. A folder
            // exactly 5 days old is kept.
            foreach (int daysAgo in new[] { 0, 5, 6, 40 }) Directory.CreateDirectory(Path.Combine(savePath, Day(daysAgo)));
            Assert.Equal(new[] { Day(40), Day(6) }, HttpUtils.loadDateTimeDirectories(5).Select(Path.GetFileName).OrderBy(d => d));
            // A dd/MM/yyyy value becomes yyyy-MM-dd, and a value without a year comes back
            // unchanged.
            Assert.Equal("2026-12-14", HttpUtils.convertToGbk("14/12/2026"));
            Assert.Equal("14/12", HttpUtils.convertToGbk("14/12"));
        }

        [Fact]
        public void ContentPicturesArePickedOutAndTheirPathsShortened()
        {
            HttpUtils httpUtils = new HttpUtils();
            // Returns each img src untouched. It also leaves in htmlcon the content with each src
            // cut to its file name and each "400px" width doubled to "800px".
            List<string> photos = httpUtils.parseHtmlPhotos("<p>甲</p><img src=\"/picpath/2026/a/one.png\" width=\"400px\"><p>乙</p><img src=\"/picpath/b/two.jpg\">");
            Assert.Equal(new List<string> { "/picpath/2026/a/one.png", "/picpath/b/two.jpg" }, photos);
            Assert.Equal("<p>甲</p><img src=\"one.png\" width=\"800px\"><p>乙</p><img src=\"two.jpg\">", httpUtils.htmlcon);
            Assert.Empty(httpUtils.parseHtmlPhotos("<p>沒有圖片的內容</p>"));
            Assert.Empty(httpUtils.parseHtmlPhotos("短內容"));

            // A width written without "px" stays 400.
            Assert.Equal(new List<string> { "/picpath/c/three.png" }, httpUtils.parseHtmlPhotos("<img src=\"/picpath/c/three.png\" width=\"400\">"));
            Assert.Equal("<img src=\"three.png\" width=\"400\">", httpUtils.htmlcon);
            // Runs on a task with a five-second wait, so an img whose src quote never closes fails
            // the test instead of hanging it. The expected result is an empty list.
            System.Threading.Tasks.Task<List<string>> unclosed = System.Threading.Tasks.Task.Run(() => httpUtils.parseHtmlPhotos("<p>甲</p><img src=\"/picpath/d/four.png"));
            Assert.True(unclosed.Wait(5000), "parseHtmlPhotos did not return");
            Assert.Empty(unclosed.Result);
        }
    }
}
