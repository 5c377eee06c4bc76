/*
 * Fills the license text block with a fixed agreement text when the control is constructed. The
 * text is built one section at a time in a StringBuilder and assigned once, after
 * InitializeComponent has created the text block.
 */
using System.Text;
using System.Windows.Controls;

namespace Reason.View.Popup
{
    public partial class LicenseAgreementView : UserControl
    {
        public LicenseAgreementView()
        {
            // Must run before the text is assigned, because txtLicAgreement is created here and is
            // null until then.
            InitializeComponent();

            var sb = new StringBuilder();
            sb.Append("LICENSE AGREEMENT\n\nThis is a legal agreement between you, the end user individual or organization, and Norbenor, Inc. The REASON software program in the LICENSE AGREEMENT you are now viewing is licensed by Norbenor, Inc. for use only on the terms set forth herein. By operating the software in your computer you accept the terms of this agreement. If you do not agree with those terms, delete from your media all files associated with REASON.");
            // Sections after the first start with two line breaks, which leaves a blank line
            // between them.
            sb.Append("\n\nGRANT OF LICENSE. Norbenor, LLC grants you the right to install the accompanying REASON software under the license option which you selected when you downloaded or purchased the software:");
            // Each lettered option starts with a single line break and three spaces, so the
            // options sit indented under the grant section.
            sb.Append("\n   (A) a fee free trial license, on a single computer, and for one (1) natural person to subsequently operate the REASON software, for a period of sixty (60) days from the date of installation; or");
            sb.Append("\n   (B) a paid license, on a single computer, and for one (1) natural person to subsequently operate the REASON software, with no time limit; or");
            sb.Append("\n   (C) a fee free promotional license, if this software was provided to you by Norbenor, LLC with a written communication indicating such a license, on a single computer, and for one (1) natural person to subsequently operate the REASON software, with no time limit.");
            sb.Append("\n\nLICENSE FEE.  The price you paid for this License constitutes the entire  license fee and is full consideration for this Agreement.");
            sb.Append("\n\nCOPYRIGHT. The REASON software is owned by Norbenor, Inc. and is protected by United States copyright laws and international treaty provisions. You may retain for backup purposes the file you received electronically which included the REASON program software.");
            sb.Append("\n\nOTHER RESTRICTIONS. You may not rent or lease the REASON software. You may not reverse engineer, decompile, disassemble, are create derivative works from the REASON software.");
            sb.Append("\n\nGOVERNMENT LICENSEE. The REASON software is Commercial Computer Software under U. S. Federal Government Acquisition Regulations and agency supplements to them. The REASON software is provided to the Federal Government and its agencies only under the Restricted Rights Provision of the Federal Acquisition Regulations applicable to commercial computer software developed at private expense and not in the public domain. Government licensees are granted only those rights as are granted to all other end users pursuant to the terms and conditions herein. The use, duplication, or disclosure of the REASON software by the Government is subject to restrictions as set forth in subdivision (c)(ii) of the Rights in Technical Data and Computer Software clause at 252.227 7013.");
            sb.Append("\n\nDISCLAIMER OF WARRANTIES.  To the fullest extent permitted by applicable law, Norbenor, Inc. disclaims any responsibility for any harm resulting from the use of the REASON software. The REASON software is provided \"as is\", with no warranties, and Norbenor, Inc. expressly disclaims (A) all express, implied, and statutory warranties including, without limitation, fitness for a particular purpose, and non-infringement of proprietary rights; and (B) any warranties regarding the security, reliability, timeliness, and performance of the REASON software.");
            sb.Append("\n\nLIMITATION OF LIABILITY.  Under no circumstances shall Norbenor, Inc. be liable to any user on account of that user's use or misuse of the REASON software. Such limitation of liability shall apply to prevent recovery of direct, indirect, incidental, consequential, special, exemplary, and punitive damage whether such claim is based on warranty, contract, tort (including negligence), or otherwise. Such limitation of liability shall apply whether the damages arise from the use or misuse of and reliance on the REASON software, from inability to use the REASON software or from the interruption, suspension, or termination of REASON software. Such limitation shall apply notwithstanding a failure of essential purpose of any limited remedy and to the fullest extent permitted by law.");
            sb.Append("\n\nENTIRE AGREEMENT. This Agreement constitutes the entire agreement between the parties with respect to the subject matter hereof and supersedes and replaces all prior or contemporaneous understandings or agreement, written or oral, regarding such subject matter. Any waiver of any provision of this Agreement will be effective only if in writing and signed by Norbenor, Inc.");
            // The text is assigned only here, so it stays the same for the life of the control.
            txtLicAgreement.Text = sb.ToString();
        }
    }
}
