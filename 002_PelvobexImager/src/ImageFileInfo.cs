/*
 * Shows, in a dialog, the file details for the document held in a tab page's Tag. The constructor
 * builds the controls first, then fills the value labels from one of two sources. For a Raster it
 * uses the raster and its header. For a txtfileinfo it fills the text-file fields and hides the
 * raster-only values. The OK button, which is also the form's AcceptButton, closes the dialog.
 */
using System;
using System.Windows.Forms;

namespace Pelvobex.Imager
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class ImageFileInfo : System.Windows.Forms.Form
    {
        private Label FileInfoFileName;
        private Label fileInfoFileCompression;
        private Label fileInfoFileSize;
        private Label fileInfoModDate;
        private Label fileInfoPixelsPerScanline;
        private Label fileInfoScanlines;
        private Label fileInfoDpi;
        private Label fileInfoOrientation;
        private Label fileInfoHollerith;
        private Label labelFileType;
        private Label fileInfoFileType;

        internal ImageFileInfo(TabPage tabpage)
        {
            // This must run first, because it creates every label that the branches below write
            // to.
            InitializeComponent();

            // Any Tag that is not a txtfileinfo is taken to be a Raster, and the cast on the next
            // line throws for any other type.
            if (tabpage != null && tabpage.Tag.GetType() != typeof( txtfileinfo ))
            {
                Raster raster = (Raster)tabpage.Tag;

                if (raster != null)
                {
                    FileInfoFileName.Text = raster.Filename;

                    if (raster.rasterHeader != null)
                    {
                        fileInfoFileType.Text = raster.rasterHeader.infoRas.rfileType;
                        fileInfoFileCompression.Text = raster.rasterHeader.infoRas.rfileCompression;
                        fileInfoFileSize.Text = raster.rasterHeader.infoRas.rfileSize;
                        fileInfoModDate.Text = raster.rasterHeader.infoRas.rmodDate;
                        // The pixel and line counts come from the raster itself, yet they are
                        // shown only when a header exists.
                        fileInfoPixelsPerScanline.Text = raster.ppl.ToString();
                        fileInfoScanlines.Text = raster.numberOfLines.ToString();
                        fileInfoDpi.Text = raster.rasterHeader.infoRas.rdots;
                        fileInfoOrientation.Text = raster.rasterHeader.infoRas.rorientation;
                        fileInfoHollerith.Text = raster.rasterHeader.infoRas.rhollerith;
                    }
                    else
                    {
                        // With no header, the placeholder texts from InitializeComponent are
                        // cleared, so the file name is the only value left showing.
                        fileInfoFileType.Text = "";
                        fileInfoFileCompression.Text = "";
                        fileInfoFileSize.Text = "";
                        fileInfoModDate.Text = "";
                        fileInfoPixelsPerScanline.Text = "";
                        fileInfoScanlines.Text = "";
                        fileInfoDpi.Text = "";
                        fileInfoOrientation.Text = "";
                        fileInfoHollerith.Text = "";
                    }
                } // end if ( raster ...
            } // end if ( tabpage ...
            else
            {
                if( tabpage.Tag != null )
                {
                    txtfileinfo tfi = ( txtfileinfo )tabpage.Tag;
                    FileInfoFileName.Text = tfi.tfileName;
                    fileInfoFileType.Text = "Text";
                    fileInfoFileSize.Text = tfi.tfileSize;
                    fileInfoModDate.Text = tfi.tmodDate;
                    // Only the value labels can be hidden here. The caption labels are locals of
                    // InitializeComponent, so they stay visible.
                    fileInfoFileCompression.Visible = false;
                    fileInfoPixelsPerScanline.Visible = false;
                    fileInfoScanlines.Visible = false;
                    fileInfoDpi.Visible = false;
                    fileInfoOrientation.Visible = false;
                    fileInfoHollerith.Visible = false;
                } // end if
            } // end else
        }

        /// <summary>
        /// This runs on a click and, because Ok is the AcceptButton, also when Enter is pressed.
        /// </summary>
        private void Ok_Click(object sender, System.EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Each caption label sits at x 33 with its value label at x 212 on the same row. The rows
        /// run 44 pixels apart, from y 38 down to y 434.
        /// </summary>
        private void InitializeComponent()
        {
            FileInfoFileName = new System.Windows.Forms.Label();
            fileInfoFileCompression = new System.Windows.Forms.Label();
            fileInfoFileSize = new System.Windows.Forms.Label();
            fileInfoModDate = new System.Windows.Forms.Label();
            fileInfoPixelsPerScanline = new System.Windows.Forms.Label();
            fileInfoScanlines = new System.Windows.Forms.Label();
            fileInfoDpi = new System.Windows.Forms.Label();
            fileInfoOrientation = new System.Windows.Forms.Label();
            fileInfoHollerith = new System.Windows.Forms.Label();
            labelFileType = new System.Windows.Forms.Label();
            fileInfoFileType = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelFileName = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelFileCompression = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelFilesize = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelModDate = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelScanPixels = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelScanlines = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelDPI = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelOrientation = new System.Windows.Forms.Label();
            System.Windows.Forms.Label labelHollerith = new System.Windows.Forms.Label();
            System.Windows.Forms.Button Ok = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // labelFileName
            // 
            labelFileName.AutoSize = true;
            labelFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelFileName.Location = new System.Drawing.Point(33, 38);
            labelFileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelFileName.Name = "labelFileName";
            labelFileName.Size = new System.Drawing.Size(171, 20);
            labelFileName.TabIndex = 0;
            labelFileName.Text = "File Name: ...................";
            // 
            // labelFileCompression
            // 
            labelFileCompression.AutoSize = true;
            labelFileCompression.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelFileCompression.Location = new System.Drawing.Point(33, 126);
            labelFileCompression.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelFileCompression.Name = "labelFileCompression";
            labelFileCompression.Size = new System.Drawing.Size(170, 20);
            labelFileCompression.TabIndex = 2;
            labelFileCompression.Text = "File Compression: .....";
            // 
            // labelFilesize
            // 
            labelFilesize.AutoSize = true;
            labelFilesize.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelFilesize.Location = new System.Drawing.Point(33, 170);
            labelFilesize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelFilesize.Name = "labelFilesize";
            labelFilesize.Size = new System.Drawing.Size(172, 20);
            labelFilesize.TabIndex = 4;
            labelFilesize.Text = "File Size: ......................";
            // 
            // labelModDate
            // 
            labelModDate.AutoSize = true;
            labelModDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelModDate.Location = new System.Drawing.Point(33, 214);
            labelModDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelModDate.Name = "labelModDate";
            labelModDate.Size = new System.Drawing.Size(168, 20);
            labelModDate.TabIndex = 6;
            labelModDate.Text = "Mod Date: ...................";
            // 
            // labelScanPixels
            // 
            labelScanPixels.AutoSize = true;
            labelScanPixels.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelScanPixels.Location = new System.Drawing.Point(33, 258);
            labelScanPixels.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelScanPixels.Name = "labelScanPixels";
            labelScanPixels.Size = new System.Drawing.Size(161, 20);
            labelScanPixels.TabIndex = 8;
            labelScanPixels.Text = "Pixels/Scanline: .......";
            // 
            // labelScanlines
            // 
            labelScanlines.AutoSize = true;
            labelScanlines.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelScanlines.Location = new System.Drawing.Point(33, 302);
            labelScanlines.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelScanlines.Name = "labelScanlines";
            labelScanlines.Size = new System.Drawing.Size(164, 20);
            labelScanlines.TabIndex = 10;
            labelScanlines.Text = "Scanlines: ..................";
            // 
            // labelDPI
            // 
            labelDPI.AutoSize = true;
            labelDPI.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelDPI.Location = new System.Drawing.Point(33, 346);
            labelDPI.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelDPI.Name = "labelDPI";
            labelDPI.Size = new System.Drawing.Size(166, 20);
            labelDPI.TabIndex = 12;
            labelDPI.Text = "Dots Per Inch: ...........";
            // 
            // labelOrientation
            // 
            labelOrientation.AutoSize = true;
            labelOrientation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelOrientation.Location = new System.Drawing.Point(33, 390);
            labelOrientation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelOrientation.Name = "labelOrientation";
            labelOrientation.Size = new System.Drawing.Size(165, 20);
            labelOrientation.TabIndex = 14;
            labelOrientation.Text = "Orientation: ................";
            // 
            // labelHollerith
            // 
            labelHollerith.AutoSize = true;
            labelHollerith.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelHollerith.Location = new System.Drawing.Point(33, 434);
            labelHollerith.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelHollerith.Name = "labelHollerith";
            labelHollerith.Size = new System.Drawing.Size(162, 20);
            labelHollerith.TabIndex = 16;
            labelHollerith.Text = "Hollerith: ....................";
            labelHollerith.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // Ok
            // 
            Ok.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            Ok.Location = new System.Drawing.Point(472, 467);
            Ok.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Ok.Name = "Ok";
            Ok.Size = new System.Drawing.Size(96, 32);
            Ok.TabIndex = 20;
            Ok.Text = "OK";
            Ok.UseVisualStyleBackColor = true;
            Ok.Click += new System.EventHandler(Ok_Click);
            // 
            // FileInfoFileName
            // 
            FileInfoFileName.AutoSize = true;
            FileInfoFileName.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FileInfoFileName.Location = new System.Drawing.Point(212, 38);
            FileInfoFileName.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            FileInfoFileName.Name = "FileInfoFileName";
            FileInfoFileName.Size = new System.Drawing.Size(50, 20);
            FileInfoFileName.TabIndex = 1;
            FileInfoFileName.Text = "name";
            // 
            // fileInfoFileCompression
            // 
            fileInfoFileCompression.AutoSize = true;
            fileInfoFileCompression.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoFileCompression.Location = new System.Drawing.Point(212, 126);
            fileInfoFileCompression.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoFileCompression.Name = "fileInfoFileCompression";
            fileInfoFileCompression.Size = new System.Drawing.Size(105, 20);
            fileInfoFileCompression.TabIndex = 3;
            fileInfoFileCompression.Text = "compression";
            // 
            // fileInfoFileSize
            // 
            fileInfoFileSize.AutoSize = true;
            fileInfoFileSize.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoFileSize.Location = new System.Drawing.Point(212, 170);
            fileInfoFileSize.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoFileSize.Name = "fileInfoFileSize";
            fileInfoFileSize.Size = new System.Drawing.Size(40, 20);
            fileInfoFileSize.TabIndex = 5;
            fileInfoFileSize.Text = "size";
            // 
            // fileInfoModDate
            // 
            fileInfoModDate.AutoSize = true;
            fileInfoModDate.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoModDate.Location = new System.Drawing.Point(212, 214);
            fileInfoModDate.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoModDate.Name = "fileInfoModDate";
            fileInfoModDate.Size = new System.Drawing.Size(78, 20);
            fileInfoModDate.TabIndex = 7;
            fileInfoModDate.Text = "mod date";
            // 
            // fileInfoPixelsPerScanline
            // 
            fileInfoPixelsPerScanline.AutoSize = true;
            fileInfoPixelsPerScanline.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoPixelsPerScanline.Location = new System.Drawing.Point(212, 258);
            fileInfoPixelsPerScanline.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoPixelsPerScanline.Name = "fileInfoPixelsPerScanline";
            fileInfoPixelsPerScanline.Size = new System.Drawing.Size(31, 20);
            fileInfoPixelsPerScanline.TabIndex = 9;
            fileInfoPixelsPerScanline.Text = "pixelsPerLine";
            // 
            // fileInfoScanlines
            // 
            fileInfoScanlines.AutoSize = true;
            fileInfoScanlines.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoScanlines.Location = new System.Drawing.Point(212, 302);
            fileInfoScanlines.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoScanlines.Name = "fileInfoScanlines";
            fileInfoScanlines.Size = new System.Drawing.Size(80, 20);
            fileInfoScanlines.TabIndex = 11;
            fileInfoScanlines.Text = "scanlines";
            // 
            // fileInfoDpi
            // 
            fileInfoDpi.AutoSize = true;
            fileInfoDpi.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoDpi.Location = new System.Drawing.Point(212, 346);
            fileInfoDpi.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoDpi.Name = "fileInfoDpi";
            fileInfoDpi.Size = new System.Drawing.Size(31, 20);
            fileInfoDpi.TabIndex = 13;
            fileInfoDpi.Text = "dpi";
            // 
            // fileInfoOrientation
            // 
            fileInfoOrientation.AutoSize = true;
            fileInfoOrientation.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoOrientation.Location = new System.Drawing.Point(212, 390);
            fileInfoOrientation.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoOrientation.Name = "fileInfoOrientation";
            fileInfoOrientation.Size = new System.Drawing.Size(87, 20);
            fileInfoOrientation.TabIndex = 15;
            fileInfoOrientation.Text = "orientation";
            // 
            // fileInfoHollerith
            // 
            fileInfoHollerith.AutoSize = true;
            fileInfoHollerith.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoHollerith.Location = new System.Drawing.Point(212, 434);
            fileInfoHollerith.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoHollerith.Name = "fileInfoHollerith";
            fileInfoHollerith.Size = new System.Drawing.Size(68, 20);
            fileInfoHollerith.TabIndex = 17;
            fileInfoHollerith.Text = "hollerith";
            // 
            // labelFileType
            // 
            labelFileType.AutoSize = true;
            labelFileType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            labelFileType.Location = new System.Drawing.Point(33, 82);
            labelFileType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            labelFileType.Name = "labelFileType";
            labelFileType.Size = new System.Drawing.Size(166, 20);
            labelFileType.TabIndex = 18;
            labelFileType.Text = "FileType: .....................";
            // 
            // fileInfoFileType
            // 
            fileInfoFileType.AutoSize = true;
            fileInfoFileType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            fileInfoFileType.Location = new System.Drawing.Point(212, 82);
            fileInfoFileType.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            fileInfoFileType.Name = "fileInfoFileType";
            fileInfoFileType.Size = new System.Drawing.Size(40, 20);
            fileInfoFileType.TabIndex = 19;
            fileInfoFileType.Text = "type";
            // 
            // ImageFileInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            AcceptButton = Ok;
            this.AutoScroll = true;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(591, 512);
            this.Controls.Add(Ok);
            this.Controls.Add(fileInfoFileType);
            this.Controls.Add(labelFileType);
            this.Controls.Add(fileInfoHollerith);
            this.Controls.Add(labelHollerith);
            this.Controls.Add(fileInfoOrientation);
            this.Controls.Add(labelOrientation);
            this.Controls.Add(fileInfoDpi);
            this.Controls.Add(labelDPI);
            this.Controls.Add(fileInfoScanlines);
            this.Controls.Add(labelScanlines);
            this.Controls.Add(fileInfoPixelsPerScanline);
            this.Controls.Add(labelScanPixels);
            this.Controls.Add(fileInfoModDate);
            this.Controls.Add(labelModDate);
            this.Controls.Add(fileInfoFileSize);
            this.Controls.Add(labelFilesize);
            this.Controls.Add(fileInfoFileCompression);
            this.Controls.Add(labelFileCompression);
            this.Controls.Add(FileInfoFileName);
            this.Controls.Add(labelFileName);
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "ImageFileInfo";
            this.Text = "Raster File Information";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
