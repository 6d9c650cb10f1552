/*
 * Runs the copy-project view model against a throwaway folder. The constructor writes a source
 * project file under a random temp folder, and Dispose deletes that folder. Each test builds a
 * model through Model and reads its three field errors through Errors, where the tests treat null
 * as no error. IsValidData and GetNewProjectFullPath are then checked against those errors.
 */
using System;
using System.IO;
using Autodesk.Electrical.Project;
using Autodesk.Electrical.Project.Resources;
using Xunit;

namespace BackEnd.Tests
{
    /// <summary>AECOPYPROJECT: the copy-project dialog's view model, queried as its bindings query it.</summary>
    public class CopyProjectTests : IDisposable
    {
        private readonly string mFolder;
        private readonly string mSource;

        public CopyProjectTests()
        {
            // A random folder name keeps each test instance's files apart, and Dispose removes the
            // whole tree afterwards.
            mFolder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(mFolder, "demo"));
            mSource = Path.Combine(mFolder, "demo", "demo.wdp");
            // Only the file's existence matters to these tests, as the missing-source case shows;
            // its text is arbitrary.
            File.WriteAllText(mSource, "demo project");
        }

        public void Dispose()
        {
            Directory.Delete(mFolder, true);
        }

        private CopyProjectViewModel Model(string source, string name, string location)
        {
            return new CopyProjectViewModel
            {
                ExistingProjectPath = source,
                NewProjectName = name,
                NewProjectLocation = location,
            };
        }

        private static string[] Errors(CopyProjectViewModel model)
        {
            // The order is fixed as source, name, location, and the tests index the result as [0],
            // [1] and [2].
            return new[]
            {
                model[CopyProjectViewModel.PropertyKey.ExistingProjectPath],
                model[CopyProjectViewModel.PropertyKey.NewProjectName],
                model[CopyProjectViewModel.PropertyKey.NewProjectLocation],
            };
        }

        [Fact]
        public void ValidSourceNameAndLocationGiveTheNewProjectPath()
        {
            string location = Path.Combine(mFolder, "demo-copy");
            CopyProjectViewModel model = Model(mSource, "demo-copy.wdp", location);

            Assert.Equal(new string[] { null, null, null }, Errors(model));
            Assert.True(model.IsValidData);
            // The expected path is the location joined with the name and normalized, for example
            // mFolder/demo-copy/demo-copy.wdp.
            Assert.Equal(Path.GetFullPath(Path.Combine(location, "demo-copy.wdp")), model.GetNewProjectFullPath());
        }

        [Fact]
        public void InvalidFieldsReportTheirErrorAndBlockTheCopy()
        {
            string location = Path.Combine(mFolder, "demo-copy");

            CopyProjectViewModel empty = Model("", "", location);
            Assert.Equal(StringResource.FieldEmptyError, Errors(empty)[0]);
            Assert.Equal(StringResource.FieldEmptyError, Errors(empty)[1]);
            Assert.False(empty.IsValidData);

            CopyProjectViewModel missing = Model(Path.Combine(mFolder, "missing.wdp"), "x.wdp", location);
            Assert.Equal(StringResource.SourceProjectNotExistError, Errors(missing)[0]);
            Assert.False(missing.IsValidData);

            // Name "demo" in the folder mFolder/demo is the source project's own name and folder,
            // so both the name and the location report the copy-itself error while the source
            // stays valid.
            CopyProjectViewModel itself = Model(mSource, "demo", Path.Combine(mFolder, "demo"));
            Assert.Equal(new[] { null, StringResource.CopyItselfError, StringResource.CopyItselfError }, Errors(itself));
            Assert.False(itself.IsValidData);

            // A folder name of MAX_DIR characters under mFolder makes the location longer than
            // MAX_DIR, so the name and location fields both fail and no full path is produced.
            string tooLong = Path.Combine(mFolder, new string('a', CopyProjectViewModel.MAX_DIR));
            CopyProjectViewModel longPath = Model(mSource, "x.wdp", tooLong);
            Assert.Equal(new[] { null, StringResource.InvalidSystemPathError, StringResource.InvalidSystemPathError }, Errors(longPath));
            Assert.Null(longPath.GetNewProjectFullPath());
            Assert.False(longPath.IsValidData);

            // A bare drive root as location is accepted: all three fields come back with no error.
            string root = Path.GetPathRoot(mFolder);
            Assert.Equal(new string[] { null, null, null }, Errors(Model(mSource, "x.wdp", root)));
        }
    }
}
