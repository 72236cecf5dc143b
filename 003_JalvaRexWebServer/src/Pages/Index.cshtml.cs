/*
 * Sends every request for the index page on to the page named by RemoteModel.Controller.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.RazorPages;

namespace JalvaRex.WebServer.Pages
{
    public class IndexModel : PageModel
    {
        public IActionResult OnGet()
        {
            return RedirectToPage("/" + RemoteModel.Controller);
        }
    }
}
