namespace Welvarix.Controls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Welvarix.FrameBase.Localization;
    using Welvarix.Controls.Language;

    /// <summary>
    ///   This class is a utility part to build a tree view.
    /// </summary>
    public class FunctionItem : TreeViewItem
    {
        /// <summary>
        ///   Get or set the operation category.
        /// <code>
        /// None:           Invalid value, it don't means anything. 
        /// AddCategory:    It means it is an add category operation.
        /// EditCategory:   It means the category could edit.
        /// DeleteCategory: It means the category could remove.
        /// AddFile:        It means it is an add file operation.
        /// EditFile:       It means the file could edit.
        /// DeleteFile:     It means the file could remove.
        /// </code>
        /// </summary>
        public OperateCategroy OperateCategroy { get; set; }

        /// <summary>
        ///   Get or set the relative file path.
        /// </summary>
        public string SelectedFilePath { get; set; }

        /// <summary>
        ///   Get or set the function signature.
        /// </summary>
        public string FunctionSignture { get; set; }

        /// <summary>
        ///   Get or set the function description.
        /// </summary>
        public string FunctionDescription { get; set; }

        /// <summary>
        ///   Default constructor
        /// </summary>
        internal FunctionItem()
        {
            // A new item starts with no operation. Which dialog it opens, and whether it offers a
            // context menu, depends on the category its creator assigns.
            this.OperateCategroy = OperateCategroy.None;
        }

        #region Private Vars
        /// <summary>
        /// Tracks whether the left button went down on this item. Only a click whose press and
        /// release both land here opens the add dialog.
        /// </summary>
        private bool mouseLeftButtonDown = false;
        private bool mouseLeftButtonUp = false;
        #endregion


        #region Private method

        ///<summary>
        ///   Implement the context menu method.
        ///</summary>
        private void menuDelete_Click(object sender, RoutedEventArgs e)
        {
            // A No answer keeps the item.
            if (WelvarixMessageBoxs.Show("Are sure to delete?", "Delete", WelvarixMessageBoxButton.YesNo) == WelvarixMessageBoxResult.No)
            {
                return;
            }

            // The item removes itself from whichever control holds it, which is either the tree or
            // a category item. An item with no ItemsControl parent is left in place.
            var itemsControl = this.Parent as ItemsControl;

            if (itemsControl != null)
            {
                itemsControl.Items.Remove(this);
            }
        }

        /// <summary>
        ///   Implement the context menu method.
        /// </summary>
        private void menuModify_Click(object sender, RoutedEventArgs e)
        {
            this.EditTreeItem();
        }

        /// <summary>
        /// Occurs when the right button down
        /// </summary>
        protected override void OnMouseRightButtonDown(MouseButtonEventArgs e)
        {
            // The menu is rebuilt on every right click so that its captions carry the current
            // header after a rename.
            base.OnMouseRightButtonDown(e);

            // Only real categories and file items get Modify and Delete. The "add category" and
            // "add file" placeholders never show a menu.
            if (this.OperateCategroy == OperateCategroy.EditCategory || 
                this.OperateCategroy == OperateCategroy.EditFile)
            {
                var menuModify = new MenuItem();
                // The caption comes from Header.ToString(). This reads well for a string header,
                // such as a category name or function signature, but not for a TextBlock header.
                menuModify.Header = LocalizationHelper.GetString(typeof(Language.Package), "FunctionItem_ContextMenu_Modify") + " " + this.Header.ToString() + " ...";
                menuModify.Click += new RoutedEventHandler(menuModify_Click);

                var menuDelete = new MenuItem();
                menuDelete.Header = LocalizationHelper.GetString(typeof(Language.Package), "FunctionItem_ContextMenu_Delete")+ " " + this.Header.ToString() + " ...";
                menuDelete.Click += new RoutedEventHandler(menuDelete_Click);

                var contextMenu = new ContextMenu();
                contextMenu.Items.Add(menuModify);
                contextMenu.Items.Add(menuDelete);

                this.ContextMenu = contextMenu;
            }
        }

        /// <summary>
        /// Occurs when the left button down
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            mouseLeftButtonDown = true;
        }

        /// <summary>
        /// Occurs when the left button up
        /// </summary>
        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            mouseLeftButtonUp = true;

            /*
                Left button down is work and then mouse move and left button up.
                This case just for left button up.
            */

            if (mouseLeftButtonDown)
            {
                // Placeholders react to a left click by adding an item. For other categories
                // AddTreeItem takes neither branch and only resets the flags.
                this.AddTreeItem();
            }
        }

        /// <summary>
        ///   Add tree item
        /// </summary>
        private void AddTreeItem()
        {
            // Both dialogs are built up front, but only the one matching this item's category is
            // shown.
            var addItemDialog = new InputBoxDialog();
            addItemDialog.Width = 400;
            addItemDialog.Height = 150;
            addItemDialog.ValidateValue += new InputBoxValidateEventHandle(InputBox_ValidateValue); 

            var selectFilePage = new SelectExternalFile();
            var itemsControl = this.Parent as ItemsControl;

            // Set the index.
            var index = itemsControl.Items.Count - 1;
            // New items go at Count - 1, just before the last item, so the placeholder that was
            // clicked stays at the end. For example, with 3 siblings the new item takes index 2.
            // An empty parent falls back to index 0.
            if (index < 0)
            {
                index = 0;
            }

            // Implement the add category operation.
            if (this.OperateCategroy == OperateCategroy.AddCategory && itemsControl != null)
            {
                // Show dialog
                if (addItemDialog.ShowDialog() == true)
                {
                    // Create new item.
                    var categoryItem = new FunctionItem()
                    {
                        Header = addItemDialog.Value, 
                        OperateCategroy = OperateCategroy.EditCategory,
                    };

                    // A new category always starts with its own "add file" placeholder as its only
                    // child. GetCategories and AddSubItem rely on that child being last.
                    var addFileItem = new FunctionItem()
                    {
                        OperateCategroy = OperateCategroy.AddFile,
                    };

                    // The placeholder header is a TextBlock bound to a localized string, so it
                    // follows language changes at run time.
                    addFileItem.Header = new TextBlock();

                    LocalizationHelper.BindingString(addFileItem.Header as TextBlock, TextBlock.TextProperty,
                        typeof(Language.Package).Assembly.GetName().Name,
                        "Package",
                        "FunctionItem_FileItem_Header"
                        );

                    categoryItem.Items.Add(addFileItem);

                    categoryItem.IsExpanded = true;

                    itemsControl.Items.Insert(index, categoryItem);
                }
            }
            // Implement the add file.
            else if (this.OperateCategroy == OperateCategroy.AddFile && itemsControl != null)
            {
                // The file item copies the signature, path and description from the picker page.
                // The signature is also used as the visible header.
                if (selectFilePage.ShowDialog() == true)
                {
                    var fileItem = new FunctionItem()
                    {
                        Header = selectFilePage.FunctionSignture,
                        OperateCategroy = OperateCategroy.EditFile,
                        SelectedFilePath = selectFilePage.SelectedFilePath,
                        FunctionSignture = selectFilePage.FunctionSignture,
                        FunctionDescription = selectFilePage.FunctionDescription,
                        ToolTip = selectFilePage.FunctionDescription,
                    };

                    itemsControl.Items.Insert(index, fileItem);
                }
            }

            // Both flags are cleared so the next click has to start with a fresh press on this
            // item.
            mouseLeftButtonDown = false;
            mouseLeftButtonUp = false;

            // The validation handler is detached and the dialog closed even when it was never
            // shown.
            addItemDialog.ValidateValue -= new InputBoxValidateEventHandle(InputBox_ValidateValue);
            addItemDialog.Close();
        }

        /// <summary>
        ///   Add a new item to sub items.
        /// </summary>
        /// <param name="functionSignture">The function signature.</param>
        /// <param name="selectedFilePath">The selected file path.</param>
        /// <param name="functionDescription">The function descrition.</param>
        public void AddSubItem(string functionSignture, string selectedFilePath, string functionDescription)
        {
            // Adds a file entry to this category when the tree is filled from code rather than
            // through the dialog.
            var fileItem = new FunctionItem()
            {
                Header = functionSignture,
                OperateCategroy = OperateCategroy.EditFile,
                SelectedFilePath = selectedFilePath,
                FunctionSignture = functionSignture,
                FunctionDescription = functionDescription,
                ToolTip = functionDescription,
            };

            // The entry is inserted before the last child, which keeps the "add file" placeholder
            // at the end. For example, with children [A, placeholder], the entry goes to index 1.
            var index = this.Items.Count - 1;
            if (index < 0)
            {
                index = 0;
            }

            this.Items.Insert(index, fileItem);
        }

        /// <summary>
        ///   Edit the item.
        /// </summary>
        private void EditTreeItem()
        {
            // Create a edit dialog, it is a input box.
            var editDialog = new InputBoxDialog();
            editDialog.Width = 400;
            editDialog.Height = 150;
            editDialog.ValidateValue += new InputBoxValidateEventHandle(InputBox_ValidateValue);

            // Create a select file page.
            var selectFilePage = new SelectExternalFile();

            // Renaming a category reuses the input box and prefills it with the current name.
            if (this.OperateCategroy == OperateCategroy.EditCategory)
            {
                editDialog.Value = this.Header.ToString();

                // Implement the edit operation
                if ((bool)editDialog.ShowDialog())
                {
                    // Rename the item.
                    this.Header = editDialog.Value;
                }
            }
            else if (this.OperateCategroy == OperateCategroy.EditFile)
            {
                // The picker is prefilled with the item's current values, so accepting without
                // changes keeps them.
                selectFilePage.SelectedFilePath = this.SelectedFilePath;
                selectFilePage.FunctionSignture = this.FunctionSignture;
                selectFilePage.FunctionDescription = this.FunctionDescription;

                if ((bool)selectFilePage.ShowDialog())
                {
                    // Rename the item.
                    this.Header = selectFilePage.FunctionSignture;

                    this.FunctionSignture = selectFilePage.FunctionSignture;
                    this.FunctionDescription = selectFilePage.FunctionDescription;
                    this.ToolTip = selectFilePage.FunctionDescription;

                    this.SelectedFilePath = selectFilePage.SelectedFilePath;
                }
            }

            // The handler is detached so the dialog holds no reference back to this item.
            editDialog.ValidateValue -= new InputBoxValidateEventHandle(InputBox_ValidateValue); 
        }

        /// <summary>
        ///   Validate value when modify or add category.
        /// </summary>
        /// <param name="sender">Message sender.</param>
        /// <param name="value">Message value from sender.</param>
        /// <returns>Return the error information.</returns>
        private string InputBox_ValidateValue(InputBoxDialog sender, string value)
        {
            // Can't input empty value.
            if (string.IsNullOrEmpty(value))
            {
                // Null or empty text is rejected. Whitespace is not checked here.
                return LocalizationHelper.GetString(typeof(Language.Package), "FunctionItem_Messages_ValueCantEmpty");
            }
            else
            {
                // Check category exist.
                var itemsControl = this.Parent as ItemsControl;

                // The duplicate check covers only this item's siblings, so the same name may
                // appear under different parents.
                if (itemsControl != null)
                {
                    // Each sibling is cast to FunctionItem and compared by its Header text,
                    // including placeholder TextBlocks through their ToString().
                    foreach (FunctionItem item in itemsControl.Items)
                    {
                        if (item.Header.ToString() == value)
                        {
                            return LocalizationHelper.GetString(typeof(Language.Package), "FunctionItem_Messages_ItemExist");
                        }
                    }
                }

                // An empty string tells the dialog the value is acceptable.
                return string.Empty;
            }
        }
        #endregion
    }
}
