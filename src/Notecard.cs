using System;
using System.Collections;

namespace AssetList
{
    /// <summary>
    /// A saved note drawn and typed over a chapter. TODO(favorites issue).
    /// </summary>
    public class Notecard : AssetListObjectLoadable
    {
        public string baseName;
        public Chapter chapter;

        public override int contentIconID { get { return -1; } }

        public override string animTarget { get { return chapter.animTarget; } }

        public override IEnumerator Execute(Action onComplete)
        {
            yield return chapter.Execute(onComplete);
        }

        public override void BackButtonFunctionality() { chapter.BackButtonFunctionality(); }

        public void Save() { }

        public void Delete() { }
    }
}
