/*
 * Packs layout objects into columns and columns into pages, then assigns every object its page
 * number and position. Layout.Render fills columns from top to bottom up to RenderBox.Height and
 * pages from left to right up to RenderBox.Width. Each LayoutPage.Render then places its columns
 * horizontally, and each LayoutColumn.Render stacks its objects vertically, with offsets chosen by
 * PositionMode.
 */
using System.Collections.Generic;

namespace DormeVik.OMR.Layout
{
    public class Layout
    {
        /// <summary>
        /// Unless it is changed, positions are offset relative to the art box.
        /// </summary>
        private PositionMode m_positionmode = PositionMode.RelativeToArtBox;

        private LayoutObjects m_layoutobjects;
        private LayoutPages m_pages;
        private Settings m_settings;

        public void Render()
        {
            LayoutColumns columns = new LayoutColumns();

            LayoutColumn column = new LayoutColumn();

            // With a RenderBox height of 10 and object heights of 4, 4 and 3: 4+4=8 fits, but
            // 8+3=11 does not, giving columns [4,4] and [3]. If the first object is taller than
            // the box, an empty column is added before it.
            foreach (ILayoutObject obj in LayoutObjects)
            {
                //If we've crossed a height boudary, add this column to the columns
                if (column.Height + obj.Height > Settings.RenderBox.Height)
                {
                    columns.Add(column);
                    column = new LayoutColumn();
                }

                // An object that is taller than the box still goes into a column, alone.
                column.Add(obj);
            }

            //column doesn't pass the height boundary, just add it
            columns.Add(column);

            // With no objects, one empty column goes onto one empty page.
            LayoutPage page = new LayoutPage();
            page.Layout = this;

            foreach (LayoutColumn c in columns)
            {
                //If we've crossed a width boundary, add a new page
                if (page.Width + c.Width > Settings.RenderBox.Width)
                {
                    Pages.Add(page);
                    page = new LayoutPage();
                }

                page.Columns.Add(c);
            }

            //page doesn't pass any width boundaries
            Pages.Add(page);

            // Pages is never cleared, so a second Render appends new pages after the old ones, and
            // numbering runs zero-based over all of them.
            for (int pageNumber = 0; pageNumber < Pages.Count; pageNumber++)
            {
                LayoutPage p = Pages[pageNumber];
                p.Layout = this;
                p.PageNumber = pageNumber;
                p.Render();
            }
        }

        public LayoutObjects LayoutObjects
        {
            get
            {
                if (m_layoutobjects == null)
                {
                    m_layoutobjects = new LayoutObjects();
                }

                return m_layoutobjects;
            }
            set
            {
                m_layoutobjects = value;
            }
        }

        public LayoutPages Pages
        {
            get
            {
                if (m_pages == null)
                {
                    m_pages = new LayoutPages();
                }

                return m_pages;
            }
            set
            {
                m_pages = value;
            }
        }

        public PositionMode PositionMode
        {
            get
            {
                return m_positionmode;
            }
            set
            {
                m_positionmode = value;
            }
        }

        public Settings Settings
        {
            get
            {
                return m_settings;
            }
            set
            {
                m_settings = value;
            }
        }
    }

    public class LayoutColumn : LayoutObjects
    {
        private double m_x = 0;
        private LayoutPage m_page;

        /// <summary>
        /// Relies on Page and Page.Layout being set; LayoutPage.Render sets Page just before
        /// calling this.
        /// </summary>
        public void Render()
        {
            double pageOffsetY = 0;

            switch (Page.Layout.PositionMode)
            {
                case PositionMode.RelativeToRenderBox: pageOffsetY = 0; break;
                // For example, with RenderBox.Y 1.0 and ArtBox.Y 0.5, the first object lands at
                // 0.5, and each following object starts where the previous one ends.
                case PositionMode.RelativeToArtBox: pageOffsetY = Page.Layout.Settings.RenderBox.Y - Page.Layout.Settings.ArtBox.Y; break;
                case PositionMode.RelativeToPage: pageOffsetY = Page.Layout.Settings.RenderBox.Y; break;
            }

            foreach (ILayoutObject o in this)
            {
                o.PageNumber = Page.PageNumber;
                // All objects in a column share the column's left edge.
                o.X = this.X;
                o.Y = pageOffsetY;

                pageOffsetY += o.Height;
            }
        }

        public double X
        {
            get
            {
                return m_x;
            }
            set
            {
                m_x = value;
            }
        }

        public LayoutPage Page
        {
            get
            {
                return m_page;
            }
            set
            {
                m_page = value;
            }
        }

        /// <summary>
        /// This is recomputed from the objects on every read.
        /// </summary>
        public double Height
        {
            get
            {
                double height = 0;
                foreach (ILayoutObject o in this)
                {
                    height += o.Height;
                }
                return height;
            }
        }

        public double Width
        {
            get
            {
                double width = 0;
                foreach (ILayoutObject o in this)
                {
                    if (o.Width > width)
                        width = o.Width;
                }
                return width;
            }
        }        
    }
    public class LayoutColumns : List<LayoutColumn>
    { }

    public class LayoutObjects : List<ILayoutObject>
    { }

    public class LayoutPage
    {
        private int m_pagenumber = 0;
        private Layout m_layout;
        private LayoutColumns m_columns;

        public void Render()
        {
            double pageOffsetX = 0;

            // A PositionMode not listed here leaves the offset at 0.
            switch (this.Layout.PositionMode)
            {
                case PositionMode.RelativeToRenderBox: pageOffsetX = 0; break;
                case PositionMode.RelativeToArtBox: pageOffsetX = this.Layout.Settings.RenderBox.X - this.Layout.Settings.ArtBox.X; break;
                case PositionMode.RelativeToPage: pageOffsetX = this.Layout.Settings.RenderBox.X; break;
            }

            foreach (LayoutColumn c in Columns)
            {
                c.Page = this;
                // Columns are laid side by side, and each starts where the previous column's width
                // ends.
                c.X = pageOffsetX;
                c.Render();

                pageOffsetX += c.Width;
            }
        }

        public Layout Layout
        {
            get
            {
                return m_layout;
            }
            set
            {
                m_layout = value;
            }
        }

        public int PageNumber
        {
            get
            {
                return m_pagenumber;
            }
            set
            {
                m_pagenumber = value;
            }
        }

        public LayoutColumns Columns
        {
            get
            {
                if (m_columns == null)
                {
                    m_columns = new LayoutColumns();
                }

                return m_columns;
            }
            set
            {
                m_columns = value;
            }
        }

        public double Width
        {
            get
            {
                double width = 0;

                foreach (LayoutColumn c in Columns)
                    width += c.Width;

                return width;
            }
        }
    }

    public class LayoutPages : List<LayoutPage>
    { }
}
