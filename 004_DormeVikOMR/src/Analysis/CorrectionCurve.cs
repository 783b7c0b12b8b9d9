/*
 * Turns points from the selected scanner profile's XML into two 256-entry byte lookup tables, one
 * from Curve/Point nodes and one from BubbleCorrectionCurve/Point nodes, each mapping an input
 * gray level to a corrected one. The constructor reads both only when a profile is selected;
 * otherwise each getter builds an identity table on its first read. Callers index a table by the
 * original gray value, as ApplyScannerCurve in the barcode reader does.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using DormeVik.OMR.Imaging;

namespace DormeVik.OMR.Analysis
{
    internal class CorrectionCurve
    {
        private const string CurveCorrectionXPath = ".//Curve/Point";
        private const string BubbleCorrectionCurveXPath = ".//BubbleCorrectionCurve/Point";

        private List<byte> m_curveadjustment;
        private List<byte> m_bubblecorrectioncurveadjustment;
        
        internal CorrectionCurve()
        {
            if (ScannerProfiles.SelectedProfile != null)
            {
                SetCurveCorrection();
                SetBubbleCorrectionCurve();
            }
        }

        private void SetCurveCorrection()
        {
            List<int> input = new List<int>();
            List<int> output = new List<int>();
            
            PopulateCurveData(CurveCorrectionXPath, input, output);
            CurveAdjustment = InterpolateCurve(input, output);
        }
        private void SetBubbleCorrectionCurve()
        {
            List<int> input = new List<int>();
            List<int> output = new List<int>();

            PopulateCurveData(BubbleCorrectionCurveXPath, input, output);
            BubbleCorrectionCurveAdjustment = InterpolateCurve(input, output);
        }

        private void PopulateCurveData(string xpath, List<int> input, List<int> output)
        {
            XmlNodeList nodelist =  ScannerProfiles.SelectedProfile.XmlNode.SelectNodes(xpath);
            // A profile without points gets the endpoints (0,0) and (255,255), which interpolate
            // to the identity table.
            if (nodelist.Count == 0)
            {
                input.Add(0);
                output.Add(0);
                input.Add(255);
                output.Add(255);
            }
            else
            {
                foreach (XmlNode point in nodelist)
                {
                    // A Point missing an In or Out attribute, or holding a non-integer value,
                    // makes this throw.
                    int inValue = int.Parse(point.Attributes["In"].Value);
                    int outValue = int.Parse(point.Attributes["Out"].Value);
                    input.Add(inValue);
                    output.Add(outValue);
                }
            }
        }

        private List<byte> InterpolateCurve(List<int> input, List<int> output)
        {
            // Inputs and outputs are sorted separately, so points are paired by rank rather than
            // as written: (0,200) and (255,10) become (0,10) and (255,200).
            input.Sort();
            output.Sort();
            List<byte> curve = new List<byte>();
            for (int targetIndex = 0; targetIndex < 256; targetIndex++)
            {
                int val = 0;
                // Finds the first point at or above the target; a target above the largest In
                // matches no point and stays 0.
                for (int i = 0; i < input.Count; i++)
                {
                    if (input[i] == targetIndex)
                    {
                        val = output[i];
                        break;
                    }
                    if (input[i] > targetIndex)
                    {
                        int x1 = 0;
                        int x2 = 0;
                        int y1 = 0;
                        int y2 = 0;

                        // A target below the first point is interpolated from the origin (0,0).
                        if (i == 0)
                        {
                            x1 = 0;
                            x2 = input[i];
                            y1 = 0;
                            y2 = output[i];
                        }
                        else
                        {
                            x1 = input[i - 1];
                            x2 = input[i];
                            y1 = output[i - 1];
                            y2 = output[i];
                        }
                        // xDiff is never zero here: x2 lies above the target and x1 is at or below
                        // it.
                        int xDiff = x2 - x1;
                        int yDiff = y2 - y1;
                        int xTargetDiff = targetIndex - x1;
                        // Integer division truncates: points (0,0) and (100,50) give 50 * 40 / 100
                        // = 20 for target 40, and 50 * 3 / 100 = 1 for target 3.
                        int yTargetDiff = (yDiff * xTargetDiff) / xDiff;
                        val = y1 + yTargetDiff;
                        break;
                    }
                }
                // Out values outside 0..255 wrap when cast to byte.
                curve.Add((byte)val);
            }

            return curve;
        }

        /// <summary>
        /// Without a profile, or before a value is set, this falls back to the identity table built
        /// on first read.
        /// </summary>
        internal List<byte> CurveAdjustment
        {
            get
            {
                if (m_curveadjustment == null)
                {
                    m_curveadjustment = new List<byte>();
                    InitializeCurve(m_curveadjustment);
                }
                return m_curveadjustment;
            }
            set { m_curveadjustment = value; }
        }

        internal List<byte> BubbleCorrectionCurveAdjustment
        {
            get
            {
                if (m_bubblecorrectioncurveadjustment == null)
                {
                    m_bubblecorrectioncurveadjustment = new List<byte>();
                    InitializeCurve(m_bubblecorrectioncurveadjustment);
                }
                return m_bubblecorrectioncurveadjustment;
            }
            set { m_bubblecorrectioncurveadjustment = value; }
        }

        private void InitializeCurve(List<byte> curve)
        {
            for (int i = 0; i < 256; i++)
            {
                curve.Add((byte)i);
            }
        }
    }
}
