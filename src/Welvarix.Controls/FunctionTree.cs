namespace Welvarix.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using Welvarix.FrameBase.Localization;
    using Welvarix.Controls.Language;

    /// <summary>
    ///   This class provides a component are as same as what visual studio create a reference files.
    ///   User can add category and file in default. For example, add a library then create two functions
    ///   you just need to add a category then add two function file.
    /// </summary>
    public class FunctionTree : TreeView
    {
        #region Privates

        /// <summary>
        ///   This item display as placehold.
        /// </summary>
        private FunctionItem fixItem = null;
        #endregion

        /// <summary>
        /// The constructor fills the tree so that the "add category" placeholder is present from
        /// the start.
        /// </summary>
        public FunctionTree()
        {
            this.Initialize();
        }

        #region Initialize

        public void Initialize()
        {
            // Initialize discards all categories and files, leaving only a fresh placeholder.
            // Calling it again resets the tree.
            this.Items.Clear();
            this.fixItem = new FunctionItem() { OperateCategroy = OperateCategroy.AddCategory };


            fixItem.Header = new TextBlock();
            LocalizationHelper.BindingString(fixItem.Header as TextBlock, TextBlock.TextProperty,
                typeof(Language.Package).Assembly.GetName().Name,
                "Package",
                "FunctionTree_AddCategory_Header"
                );

            // The placeholder is the only item at this point, and every later insert goes before
            // it, so it always stays last.
            this.Items.Add(fixItem);
        }
        #endregion

        #region Public method

        /// <summary>
        ///   Add a category to tree.
        /// </summary>
        /// <param name="categoryName">Category name will add to tree.</param>
        /// <returns>Return the category that be added success.</returns>
        public FunctionItem AddCategory(string categoryName)
        {
            // The category is inserted just before the last item, which is the placeholder. For
            // example, with 2 items it goes to index 1.
            var index = Items.Count - 1;
            if (index < 0)
            {
                index = 0;
            }

            var category = new FunctionItem()
            {
                Header = categoryName,
                OperateCategroy = OperateCategroy.EditCategory,
            };

            var fileItem = new FunctionItem()
            {
                OperateCategroy = OperateCategroy.AddFile,
            };

            fileItem.Header = new TextBlock();

            LocalizationHelper.BindingString(fileItem.Header as TextBlock, TextBlock.TextProperty,
                typeof(Language.Package).Assembly.GetName().Name,
                "Package",
                "FunctionItem_FileItem_Header"
                );


            // Every category gets an "add file" child, the same as categories created through the
            // dialog.
            category.Items.Add(fileItem);

            category.IsExpanded = true;

            this.Items.Insert(index, category);

            return category;
        }

        /// <summary>
        ///   Get a collecion which contains all items.
        /// </summary>
        public ExternalReferenceCategoryCollection GetCategories()
        {
            var categories = new ExternalReferenceCategoryCollection();

            // Every top-level item is cast to FunctionItem. The placeholder is skipped by its
            // category rather than by its position.
            foreach (FunctionItem item in this.Items)
            {
                if (item.OperateCategroy != OperateCategroy.AddCategory)
                {
                    var catagory = new ExternalReferenceCategory();
                    catagory.CategoryName = item.Header.ToString();
                    categories.Add(catagory);

                    foreach (FunctionItem subItem in item.Items)
                    {
                        // Inside each category, the "add file" placeholder is left out, so only
                        // real file entries become references, in tree order.
                        if (subItem.OperateCategroy != OperateCategroy.AddFile)
                        {
                            var refer = new ExternalReference()
                            {
                                SelectedFilePath = subItem.SelectedFilePath,
                                FunctionSignture = subItem.FunctionSignture,
                                FunctionDescription = subItem.FunctionDescription,
                            };

                            catagory.References.Add(refer);
                        }
                    }
                }
            }

            return categories;
        }

        #endregion
    }
}
